/*
 * Holds one row of the weapons table, with Key exposing id as the row key. From the row it derives
 * lazily cached views: the localised name, the element and part lists parsed from comma-separated
 * enum names, and the recast materials counted from metal and specilPart. The skill description is
 * looked up on each read.
 */
using System.Collections.Generic;
using ZeroFramework;
using UnityEngine;
using System;

public class WeaponsConf : ITableModel
{
    public int id;                   //武器标签
    public WeaponType type;          //武器种类
    public int name;                 //武器名称
    public string parts;             //部件
    public WeaponMoldType mould;     //模具类型
    public int skill;                //特殊属性
    public float basicsup;           //基础属性
    public float attackup;           //攻击加成
    public int[] specilPart;         //特殊部件id
    public int[] metal;              //金属原料
    public string draw;              //图纸
    public string resources;         //资源名称
    public string attribute;         //自带属性
    public int[] repair;             //修理原料
    public int quality;              //品级   

    private string _name;
    public object Key()
    {
        return id;
    }
    //武器名称
    public string Name
    {
        get
        {
            // An empty lookup result is not cached, so it is looked up again on the next read.
            if (string.IsNullOrEmpty(_name))
            {
                _name = Singleton<StringConfMgr>.Instance.GetLanguage(name);
            }
            return _name;
        }
    }
    //武器属性
    private List<ElementType> _attributes;
    public List<ElementType> Attributes
    {
        get
        {
            if (_attributes == null)
            {
                _attributes = new List<ElementType>();
                // Each comma-separated piece must be an ElementType name, e.g. "Fire,Water" gives
                // [Fire, Water]; an unknown name makes Enum.Parse throw.
                string[] attrs = attribute.Split(',');
                for (int i = 0; i < attrs.Length; i++)
                {
                   ElementType ele = (ElementType)Enum.Parse(typeof(ElementType), attrs[i]);
                    _attributes.Add(ele);
                }
            }
            return _attributes;
        }

    }
    //武器部件
    private List<WeaponPartType> _parts;
    public List<WeaponPartType> Parts
    {
        get
        {
            if (_parts == null)
            {
                _parts = new List<WeaponPartType>();
                // Same parsing rules as Attributes, with WeaponPartType names.
                string[] parts = this.parts.Split(',');
                for (int i = 0; i < parts.Length; i++)
                {
                    WeaponPartType partType = (WeaponPartType)Enum.Parse(typeof(WeaponPartType), parts[i]);
                    _parts.Add(partType);
                }
            }
            return _parts;
        }

    }

    //特殊属性
    public string SpecialProperty
    {
        get
        {
            // Not cached; returns empty when the skill id has no row.
            SkillConf skillConf = Singleton<SkillConfMgr>.Instance.GetModel(skill);
            if (skillConf == null)
                return "";
            return skillConf.Des;
        }
    }
    //武器重铸的原料
    private Dictionary<int, int> materials;
    public Dictionary<int, int> Materials
    {
        get
        {
            if (materials == null)
            {
                materials = new Dictionary<int, int>(0);
                // metal holds a material id then its count, and each specilPart entry adds one of
                // that id. metal [5, 3] with specilPart [7, 7, 8] gives {5: 3, 7: 2, 8: 1}, and a
                // part equal to metal[0] raises that count.
                materials.Add(metal[0],metal[1]);
                for (int i = 0; i < specilPart.Length; i++)
                {
                    if (!materials.ContainsKey(specilPart[i]))
                    {
                        materials.Add(specilPart[i], 1);
                    }
                    else
                    {
                        materials[specilPart[i]] += 1;
                    }
                }
            }
            return materials;
        }

    }
}
