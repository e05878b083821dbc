/*
 * Represents one tab. Select deselects every tab in the container, triggers the "Highlighted"
 * animator state and tells the tab's content it is enabled; Deselect triggers "Normal" and
 * disables the content. The content is reached through the ITabContent component that Awake finds
 * on TabContent.
 */
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.Tabs
{
    public class Tab : JMMonoBehaviour
    {
        public TabContainer TabContainer;
        public GameObject TabContent;
        public ITabContent TabContentInterface;

        public void Awake()
        {
            Animator = GetComponent<Animator>();
            TabContentInterface = TabContent.GetComponent<ITabContent>();
        }

        public void Select()
        {
            // This also deselects the tab itself, so its content gets OnTabDisable just before
            // OnTabEnable.
            TabContainer.DeselectTabs();
            Animator.SetTrigger("Highlighted");
            TabContentInterface.OnTabEnable();
        }

        public void Deselect()
        {
            Animator.SetTrigger("Normal");
            TabContentInterface.OnTabDisable();
        }

        public void CancelPressed()
        {
            TabContentInterface.OnCancelPressed();
        }
    }
}
