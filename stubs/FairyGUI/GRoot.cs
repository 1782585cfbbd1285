// Stand-in for FairyGUI (a small working replacement written from the game's call sites): the root of
// the UI tree, 1080x1920.
namespace FairyGUI
{
    /// <summary>The UI root; shown windows and everything on screen are below it.</summary>
    public class GRoot : GComponent
    {
        public static readonly GRoot inst = new GRoot();

        GRoot()
        {
            name = "GRoot";
            SetSize(1080, 1920);
        }

        public void EnableSound()
        {
            Stage.inst.EnableSound();
        }

        public void DisableSound()
        {
            Stage.inst.DisableSound();
        }
    }
}
