/*
 * Builds the floating status widget for one actor in the fight window: an element or weapon icon
 * plus a bar. The widget goes into FightWin's content pane just above the actor's model. Monsters
 * get a red bar sized by hp and an element icon; heroes get a green bar whose maximum is the
 * current weapon's durability. OnHurt tweens the bar, disposes the widget after the tween if the
 * actor died, and shows a pooled HurtNum.
 */
using ZeroFramework;
using FairyGUI;
/// <summary>
/// 游戏中的头像
/// </summary>
public class HeadComponent : BaseDataComponent
    {
    private GComponent head;
    private GLoader element;
    private GProgressBar hpBar;
    private float hpHight;
     /// <summary>
     /// 初始化头部界面
     /// </summary>
     /// <param name="ow"></param>
     /// <param name="data"></param>
     public override void Init(ActorBase ow, params object[] data)
     {
	     base.Init(ow, data);
	     head = UIPackage.CreateObject("Fight", "headCom").asCom;
	     var window = Singleton<WindowManager>.Instance.GetWindow("FightWin");
	     // Inserting at the model's index plus one keeps the widget drawn right above that model.
	     int index = window.contentPane.GetChildIndex(ow.model);
	     window.contentPane.AddChildAt(head, index + 1);
	     element = head.GetChild("img_Element").asLoader;
	     hpBar = head.GetChild("bar_Hp").asProgress;
	     var barImage = hpBar.GetChild("bar").asImage;
	     var barMax = ow.hp;
	     if (owner.type == ActorType.Monster)
	     {
		     var eles = ow.GetElement();
		     if (eles == null || eles.Count == 0)
		     {
			     UiUtils.SetAttribute(element, ElementType.None);
		     }
		     else
		     {
			     UiUtils.SetAttribute(element, eles[0]);
		     }
		     
		     barImage.texture = hpBar.GetChild("red").asImage.texture;
	     }
	     else if (owner.type == ActorType.Hero)
	     {
		     
		     barImage.texture = hpBar.GetChild("green").asImage.texture;
		     var hero = owner as HeroActor;
		     var w = hero.GetCurWeaponInfo();
		     // For heroes the bar's maximum is weapon durability, while its value is still set
		     // from ow.hp.
		     barMax = w.maxDurability;

		     WeaponType type = hero.GetHeroType();
		     UiUtils.SetGLoaderUrl(element, $"weapon_" + type.ToString(), "Fight");
	     }
	     hpBar.max = barMax;
	     hpBar.min = 0;
	     hpBar.value = ow.hp;
	     //hpChnageHight 仅英雄会调用 怪物的hp位置固定 英雄身上武器耐久有可能改变
	     if (owner.type == ActorType.Monster)
	     {
		     // Monsters keep this height, 100 below their position; heroes sit above by their
		     // height, so y 600 with height 200 gives 400.
		     hpHight = owner.Position.y + 100;
	     }
	     else
	     {
		     hpHight = owner.Position.y - owner.Height;
	     }
	     head.SetPosition(owner.Position.x, hpHight, 0);
          head.SetScale(0.6f, 0.6f);
     }

    /// <summary>
    /// 改变头像血条的位置
    /// </summary>
    public void ChangeHpPos()
    {
	    if (owner.type == ActorType.Hero)
	    {
		    hpHight = owner.Position.y - owner.Height;
	    }
	    head.SetPosition(owner.Position.x, hpHight, 0);
    }

    public override void OnDie()
    {
	    base.OnDie();
    }

    public void OnHurt(int value,bool power)
    {
	    // The bar tweens to the current owner.hp over half a second.
	    GTweenerEx.ToValue(hpBar, owner.hp, 0.5f, () =>
	    {
		    //还是死了的时候动画结束才回收
		    if (!owner.isAlive)
		    {
			    head.Dispose();
		    }
	    });

	    // Reuses a pooled label when the pool returns one, otherwise creates a new one.
	    var hurtNum = Singleton<PoolManager>.Instance.Get("HurtNum");
	    if (hurtNum == null)
	    {
		    hurtNum = UIPackage.CreateObject("Fight", "HurtNum");
	    }
	    head.AddChild(hurtNum);
	    hurtNum.x = head.width * 0.4f ;
	    hurtNum.y = head.height;

	    HurtNum num = hurtNum as HurtNum;
	    // 1 for heroes makes HurtNum play its left animation, and 2 for monsters the right one.
	    int direction = owner.type == ActorType.Hero ? 1 : 2;
	    num.SetData(value, power, direction);
    }

}
