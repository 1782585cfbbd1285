/*
 * Shows a single full-screen dialogue window that steps through a chain of dialogue configs.
 * Dialogue builds the window on first use, caching its child widgets and routing both the mask and
 * next buttons to OnBtnClick, then shows it and renders the requested entry through Dialoguing.
 * Each click follows nextId while it is positive; at the end of the chain the window is hidden
 * and, if the last entry names a guide, that guide step group is started.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public class DialogueComponent : Singleton<DialogueComponent>
{
    List<DialogueConf> dConfs;
    GComponent dialogue;
    GLoader icon;
    GTextField txtName;
    GTextField content;
    GButton maskBtn;
    GButton nextBtn;
    string playerName;
    Vector3 posLeft;
    Vector3 posRight;
    Controller diaCtr;
    DialogueConf curConf;
    int progress;
    List<int> complatedDia;
    public void Dialogue(int id)
    {
        // Built only once; later calls reuse the same window and do not add the click handlers
        // again.
        if(dialogue == null)
        {
            dialogue = UIPackage.CreateObject("GeneralWindow", "DialogueWin").asCom;
            dialogue.MakeFullScreen();
            dialogue.height = Singleton<WindowManager>.Instance.SafeHight;
            dialogue.sortingOrder = 99;
            dialogue.fairyBatching = true;
            icon = dialogue.GetChild("img_Icon").asLoader;
            txtName = dialogue.GetChild("txt_Name").asTextField;
            content = dialogue.GetChild("txt_Content").asTextField;
            maskBtn = dialogue.GetChild("btn_Mask").asButton;
            nextBtn = dialogue.GetChild("btn_Next").asButton;
            diaCtr = dialogue.GetController("dialogue");
            posLeft = dialogue.GetChild("posLeft").position;
            posRight = dialogue.GetChild("posRight").position;
            maskBtn.onClick.Add(OnBtnClick);
            nextBtn.onClick.Add(OnBtnClick);
            GRoot.inst.AddChild(dialogue);
        }
        dialogue.visible = true;
        playerName = Singleton<PlayerDataComponent>.Instance.Name;
        Dialoguing(id);
        dialogue.fairyBatching = true;
        dialogue.sortingOrder = 99;
    }

    private void Dialoguing(int id)
    {
        progress = id;
        curConf = Singleton<DialogueConfMgr>.Instance.GetModel(progress);
        int characterId = curConf.characterId;
        // A non-zero characterId shows that hero's icon mirrored and placed half its width in from
        // the right edge, e.g. a 1080-wide root and a 400-wide icon give x 880.
        if(characterId != 0)
        {
            diaCtr.SetSelectedIndex(1);
            HeroConf conf = Singleton<HeroConfMgr>.Instance.GetModel(characterId);
            UiUtils.SetGLoaderUrl(icon, conf.icon, "GeneralWindow");
            icon.SetScale(-1, 1);
            var x = GRoot.inst.width - icon.width * 0.5f;
            var y = icon.position.y;
            icon.SetPosition(x, y, 0);
            content.text = Singleton<StringConfMgr>.Instance.GetLanguage(curConf.textId);
            
        }
        else
        {
            UiUtils.SetGLoaderUrl(icon, "0", "GeneralWindow");
            icon.SetScale(1, 1);
            // Otherwise the icon keeps normal scale near the left edge, e.g. a 400-wide icon gives
            // x 100.
            var x = icon.width * 0.25f;
            var y = icon.position.y;
            icon.SetPosition(x, y, 0);
            diaCtr.SetSelectedIndex(0);
            content.text = Singleton<StringConfMgr>.Instance.GetLanguage(curConf.textId);
        }
        Logger.Log("开始对话："+id);
    }

    public void OnBtnClick()
    {
        Logger.Log("对话结束："+curConf.id);
        // Returning here keeps the window open for the next entry in the chain.
        if (curConf.nextId > 0)
        {
            Dialoguing(curConf.nextId);
            return;
        }
        if(curConf.guideId>0)
        {
            dialogue.visible = false;
            Singleton<NewGuideCompontent>.Instance.AttchGroupStep(curConf.guideId);
        }
        else
            dialogue.visible = false;
    }
}
