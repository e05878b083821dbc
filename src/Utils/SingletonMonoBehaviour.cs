/*
 * A behaviour of which one lives at a time. Instance is null while there is none (a destroyed one
 * counts as none). A second one that wakes while the first lives, as when the boot scene is built
 * again, destroys its GameObject at once and goes no further.
 */
namespace Code.Utils
{
    public class SingletonMonoBehaviour<T> : JMMonoBehaviour where T : JMMonoBehaviour
    {
        private static T instance;

        public static T Instance => instance != null ? instance : null;

        protected virtual void Awake()
        {
            if (instance != null && instance != this)
            {
                DestroyImmediate(gameObject);
                return;
            }

            instance = this as T;
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }
    }
}
