// Stand-in for FairyGUI (a small working replacement written from the game's call sites): what a
// handler learns about an event.
namespace FairyGUI
{
    /// <summary>The event's data; for GList.onClickItem the clicked item.</summary>
    public class EventContext
    {
        internal EventContext(object data)
        {
            this.data = data;
        }

        public object data { get; }
    }
}
