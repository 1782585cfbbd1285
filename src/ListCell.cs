/*
 * Base for list cells: after FairyGUI builds the component from XML it calls CacheComponents, and
 * list renderers fill the cell through SetData.
 */
using FairyGUI;
using FairyGUI.Utils;

public class ListCell : GComponent
{
    public override void ConstructFromXML(XML xML)
    {
        base.ConstructFromXML(xML);
        CacheComponents();
    }

    protected virtual void CacheComponents()
    {
        
    }

    public virtual void SetData(params object[] datas)
    {

    }
    public override void Dispose()
    {
        base.Dispose();
    }
}
