using UnityEngine;

namespace Code.Game.CameraUtils
{
    /// <summary>Marks the camera that renders the battle at pixel size; only referenced, nothing is called on it.</summary>
    public class PixelRenderer : MonoBehaviour
    {
    }
}
