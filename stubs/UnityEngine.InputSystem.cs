// Stand-in for Unity's Input System (UnityEngine.InputSystem): one pointer, whose press the host
// sets before a frame; Engine.Frame clears it when that frame ends.
namespace UnityEngine.InputSystem
{
    public class Pointer
    {
        public static readonly Pointer current = new Pointer();
        public readonly ButtonControl press = new ButtonControl();
    }

    public class ButtonControl
    {
        public bool wasPressedThisFrame;
    }
}
