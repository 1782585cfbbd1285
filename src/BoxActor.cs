/*
 * A breakable reward box drawn as a FairyGUI object from the Fight package rather than a Spine
 * model. Init sets it up as a live Monster-type actor with only an effect component. SetPosition
 * places it on a parent panel, which BeAttack later uses as the layer for loot. The first hit
 * switches the box's first controller to index 1, scatters icons for the current mission's money,
 * mineral and part rewards outward from the box, and dispatches OnActorDie; later hits do nothing.
 */
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public class BoxActor : ActorBase
{
    private GObject objBox;
    private GComponent winPanel;

    public override Vector2 Position
    {
        get
        {
            return objBox.position;
        }
    }

    public override float Width
    {
        get
        {
            return objBox.width;
        }
    }

    public override float Height
    {
        get
        {
            return objBox.height;
        }
    }

    public override void Init(int id)
    {
        templateId = id;
        components = new System.Collections.Generic.List<BaseDataComponent>();
        effectComponent = new EffectComponent();
        effectComponent.Init(this);
        components.Add(effectComponent); 

        limitType = LimitType.None;
        dotType = DotType.None;
        isAlive = true;
        // HeroActor.IsEnemy accepts Monster, so heroes treat the box as a target.
        type = ActorType.Monster;
        LoadModel();
    }

    protected override void LoadModel()
    {
        base.LoadModel();
        objBox = UIPackage.CreateObject("Fight", "MissionBox");
    }

    public override void SetPosition(GComponent parent, Vector2 vector2,int index)
    {
        winPanel = parent;
        objBox.position = vector2;
        parent.AddChildAt(objBox, index);
        bornPos = vector2;
    }

    public override void BeAttack(int atk, ActorBase user= null, bool doubleHurt = false)
    {
        if (!isAlive)
        {
            return;
        }
        SingletonMono<AudioManager>.Instance.PlayOneShot("sound_hurt");
        // Cleared before the loot is spawned so the box opens once; every later hit returns at the
        // top.
        isAlive = false;

        effectComponent.PlayEffect(GetHitEffect(user));

        objBox.asCom.GetControllerAt(0).SetSelectedIndex(1);

        // Loot lands in an area running from 200 px left of the box to its horizontal middle, and
        // from its vertical middle to 100 px below its bottom.
        float minX = objBox.x - 200;
        float maxX = objBox.x + objBox.width * 0.5f;
        float minY = objBox.y + objBox.height * 0.5f;
        float maxY = objBox.y + objBox.height + 100;

        MissionConf mission = Singleton<MissionComponent>.Instance.GetMissionData();

        // Icons shown equal the reward amount divided by the BoomRewardCount setting, with a
        // minimum of one. An amount of 250 with a setting of 100 gives 2 icons; 50 gives 0, which
        // is raised to 1. The icons only show the reward and change no amounts here.
        int showItemNum = mission.reward1_num / int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalType.BoomRewardCount).param);
        showItemNum = showItemNum < 1 ? 1 : showItemNum;
        ItemConf itemConf = null;
        Vector2 targetPos = Vector2.zero;
        for (int i = 0; i < showItemNum; i++)
        {
            itemConf = Singleton<ItemConfMgr>.Instance.GetModel(10001);
            GLoader moneyLoader = new GLoader();
            UiUtils.SetGLoaderUrl(moneyLoader, itemConf.icon);
            targetPos.x = UnityEngine.Random.Range(minX, maxX);
            targetPos.y = UnityEngine.Random.Range(minY, maxY);
            winPanel.AddChild(moneyLoader);
            moneyLoader.position = objBox.position;
            moneyLoader.MovePos(targetPos, 0.5f);
        }

        int cutMineral = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalType.BoomMineralCount).param);
        //奖励矿石
        for (int i = 0; i < mission.RewardMineralItems.Count; i++)
        {
            ItemInfo ii = mission.RewardMineralItems[i];

            // The same rule applies to each mineral entry, using BoomMineralCount. For example, 30
            // ore at 10 per icon gives 3 icons, each spun to a random angle.
            showItemNum = ii.num / cutMineral;
            showItemNum = showItemNum < 1 ? 1 : showItemNum;
            for (int k = 0; k < showItemNum; k++)
            {
                itemConf = Singleton<ItemConfMgr>.Instance.GetModel(ii.id);
                GLoader mineralLoader = new GLoader();
        
                UiUtils.SetGLoaderUrl(mineralLoader, itemConf.icon);
                targetPos.x = UnityEngine.Random.Range(minX, maxX);
                targetPos.y = UnityEngine.Random.Range(minY, maxY);
                winPanel.AddChild(mineralLoader);
                mineralLoader.position = objBox.position;
                mineralLoader.rotation = UnityEngine.Random.Range(0, 360);
                mineralLoader.MovePos(targetPos, 0.5f);
            }
        }

        //奖励部件
        for (int i = 0; i < mission.RewardPartItems.Count; i++)
        {
            ItemInfo ii = mission.RewardPartItems[i];
            itemConf = Singleton<ItemConfMgr>.Instance.GetModel(ii.id);
            // Parts get one half-size icon per unit with no minimum, so a num of 0 shows nothing.
            for (int k = 0; k < ii.num; k++)
            {
                GLoader partLoader = new GLoader();
                partLoader.SetScale(0.5f, 0.5f);
            
                UiUtils.SetGLoaderUrl(partLoader, itemConf.icon);
                targetPos.x = UnityEngine.Random.Range(minX, maxX);
                targetPos.y = UnityEngine.Random.Range(minY, maxY);
                winPanel.AddChild(partLoader);
                partLoader.position = objBox.position;
                partLoader.rotation = UnityEngine.Random.Range(0, 360);
                partLoader.MovePos(targetPos, 0.5f);
            }
        }

        // Reported as a death, so OnActorDie listeners handle the opened box like a killed actor.
        Singleton<EventManager>.Instance.DispatchEvent(EventName.OnActorDie,this);
    }

    public override void RecoverModel()
    {
        
    }
}
