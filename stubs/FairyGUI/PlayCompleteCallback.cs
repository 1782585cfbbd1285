// Stand-in for FairyGUI (a small working replacement written from the game's call sites): transition callback type.
namespace FairyGUI
{
    /// <summary>Called when a transition's played span ends.</summary>
    public delegate void PlayCompleteCallback();
}
