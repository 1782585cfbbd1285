/*
 * A pooled damage label: SetData shows the value with a leading minus, picks the power or normal
 * font and plays the left or right transition. When the transition ends, the label removes itself
 * and returns to the "HurtNum" pool that HeadComponent.OnHurt takes from.
 */
using FairyGUI;
using UnityEngine;
using ZeroFramework;
/// <summary>
/// 伤害数字类
/// </summary>
public class HurtNum : ListCell 
{
    /// <summary>
    /// 伤害数字
    /// </summary>
    private GTextField txtNum;
    /// <summary>
    /// 左伤害动画
    /// </summary>
    private Transition aniLeft;
    /// <summary>
    /// 右伤害动画
    /// </summary>
    private Transition aniRight;

    protected override void CacheComponents()
    {
        base.CacheComponents();
        //初始化组件
        txtNum = GetChild("num").asTextField;
        aniLeft = GetTransition("left");
        aniRight = GetTransition("right");
    }

    public override void SetData(params object[] datas)
    {
        base.SetData(datas);
        // datas must hold the value, a bool and an int in that order; other types make the
        // unboxing casts throw an InvalidCastException.
        bool isPower = (bool)datas[1];
        int direction = (int)datas[2];
        // A value of 25 shows as "-25".
        txtNum.text = "-" + datas[0].ToString();
        TextFormat format = txtNum.textFormat;
        if (isPower)
        {
            format.font = "ui://Fonts/Fight_Power";
        }
        else
        {
            format.font = "ui://Fonts/Fight_Atk";
        }
        txtNum.textFormat = format;

        // Any direction other than 1 plays the right animation.
        if (direction == 1)
        {
            aniLeft.Play(OnPlayComplate);
        }
        else
        {
            aniRight.Play(OnPlayComplate);
        }

    }

    /// <summary>
    /// 播放完成后，回收(组件，对象池 , 对象池key)
    /// </summary>
    private void OnPlayComplate()
    {
        RemoveFromParent();
        Singleton<PoolManager>.Instance.Recovery("HurtNum", this);
    }


}
