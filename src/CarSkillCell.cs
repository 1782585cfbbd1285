/*
 * List cell for one car skill: SetData binds a skill id and a player actor, loads the skill config
 * and shows either the usable or the locked look. Tapping the icon shows an unlock hint when
 * locked; otherwise, if the actor's skill component reports no cooldown and plays the skill, the
 * cell shows the bar and tweens it from the full cooldown down to zero while UpdateCD refreshes a
 * whole-second label. Dispose kills any running tween.
 */
using UnityEngine;
using FairyGUI;
using ZeroFramework;

/// <summary>
/// Car skill button with a cooldown bar; isUnlocked true means usable.
/// </summary>
public class CarSkillCell : ListCell
{
    private GProgressBar cdbar;
    private GLoader imgIcon;
    private GTextField txtCd;
    private GObject objmask;
    private SkillConf skillConf;
    private PlayerActor actor;
    private float maxCd;
    private int curCd;
    private bool isUnlocked;
    private int id;
    private GTweener cdTweener;

    protected override void CacheComponents()
    {
        base.CacheComponents();
        cdbar = GetChild("bar_Skill").asProgress;
        imgIcon = GetChild("img_Icon").asLoader;
        txtCd = cdbar.asCom.GetChild("cd").asTextField;
        objmask = GetChild("obj_LockMask");
        imgIcon.onClick.Add(OnBtnUse);
    }

    public override void SetData(params object[] datas)
    {
        base.SetData(datas);
        id = (int)datas[0];
        actor = (datas[1] as PlayerActor);
        skillConf = SkillConfMgr.Instance.GetModel(id);
        UiUtils.SetGLoaderUrl(imgIcon, skillConf.icon);
        
        // The config cooldown is in milliseconds; 1500 becomes 1.5 seconds, the bar's maximum.
        maxCd = skillConf.coolDownTime * 0.001f;
        cdbar.max = maxCd;
        cdbar.min = 0;
        cdbar.value = 0;
        isUnlocked = PlayerDataComponent.Instance.IsCarSkillUnlocked(id);
        if (isUnlocked)
        {
            imgIcon.grayed = false;
            cdbar.visible = false;
            objmask.visible = false;
            txtCd.text = "";
            // Unlocked cells use a larger font for the countdown digits than locked cells use for
            // their text.
            txtCd.textFormat.size = 43;
        }
        else
        {
            imgIcon.grayed = true;
            cdbar.visible = false;
            objmask.visible = true;
            cdbar.value = maxCd;
            txtCd.text = StringConfMgr.Instance.GetLanguage(2018);
            txtCd.textFormat.size = 28;
        }
    }

    void OnBtnUse()
    {
        if (!isUnlocked)
        {
            string unlockMission = PlayerDataComponent.Instance.GetCarSkillUnLockMission(id);
            // A non-empty mission string is inserted into the hint; otherwise a general hint is
            // shown.
            if (!string.IsNullOrEmpty(unlockMission))
            {
                //通关第X章第Y关后解锁
                UiUtils.Bubble(2038,null, unlockMission);
                return;
            }
            //通关兑换关卡，兑换套装后解锁
            UiUtils.Bubble(2040);
            return;
        }
        //强制赋能时间
        if (actor.skillComponent.GetCdById(skillConf.id) > 0)
        {
            return;
        }
        // The cooldown display starts only when the skill component reports the skill was played.
        if (actor.skillComponent.PlayCarSkillById(skillConf.id))
        {
            // The cannon sound plays once, 0.35 seconds after use.
            Timers.inst.Add(0.35f, 1, obj =>
            {
                SingletonMono<AudioManager>.Instance.PlayOneShot("sound_cannon");
            });
            cdbar.visible = true;
            cdbar.value = maxCd;
            // The bar runs down over the whole cooldown, e.g. 1.5 s, while the label first shows 1.5.
            txtCd.text = maxCd.ToString();
            // Any earlier tween is stopped before a new one drives the bar.
            KillTweener();
            cdTweener = cdbar.TweenValue(0, maxCd);
            cdTweener.OnUpdate(UpdateCD);
        }
        // Reached by every unlocked tap that passes the cooldown check, whether or not the skill
        // played.
        Singleton<NewGuideCompontent>.Instance.EndStep();
    }
        
    void UpdateCD(GTweener tr)
    {
        // Rounding up keeps the label at 1 or more until the bar reaches exactly 0, e.g. 1.2 shows
        // 2 and 0.3 shows 1; only zero hides the bar.
        curCd = Mathf.CeilToInt((float)tr.value.d);
        txtCd.text = curCd.ToString();
        if (curCd == 0)
        {
            cdbar.visible = false ;
            KillTweener();
        }
    }

    void KillTweener()
    {
        if (cdTweener != null)
        {
            cdTweener._Reset();
            // Kill(false) stops the tween without jumping to its end value; clearing the field
            // makes later calls do nothing.
            cdTweener.Kill(false);
            cdTweener = null;
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        KillTweener();
        actor = null;
    }
}
