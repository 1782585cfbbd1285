// Stand-in for FairyGUI.Utils (a small working replacement written from the game's call sites): the
// type of ConstructFromXML's argument, always null here.
namespace FairyGUI.Utils
{
    /// <summary>A component's source description (never built; views are read by UIPackage).</summary>
    public class XML
    {
    }
}
