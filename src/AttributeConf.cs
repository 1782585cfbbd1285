/*
 * Holds one attribute table row, which Key looks up by its id.
 */
using ZeroFramework;



public class AttributeConf : ITableModel
{
    public int id;
    public int type;
    public string name;
    public int resources_name;

    public object Key()
    {
        return id;
    }
}
