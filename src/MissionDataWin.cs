/*
 * Shows the next mission's hero lineup and the first monster of its first wave; OnShown stores the
 * mission before setting item counts, which the renderers read.
 */
using FairyGUI;
using ZeroFramework;

/// <summary>
/// The pigeon's letter: the heroes and the first monster of the next mission.
/// </summary>
public class MissionDataWin : WindowBase
{
    public override string panelName => "Mission";

    public override string winName => "MissionDataWin";

    GList listHero;
    GList listMonster;
    MissionConf mission;
    protected override void CacheComponents(GComponent panel)
    {
        listHero = contentPane.GetChild("list_Hero").asList;
        listMonster = contentPane.GetChild("list_Monster").asList;
        contentPane.GetChild("btn_Close").onClick.Add(Hide);
        listHero.itemRenderer = (i, obj) => ((MissionHeroCell)obj).SetData(mission.hero[i]);
        listMonster.itemRenderer = (i, obj) => ((ModelCell)obj).SetData(mission.monster[0][0]);
    }

    protected override void OnShown()
    {
        base.OnShown();
        // Offset 1 is the next row; on the last mission it clamps to itself.
        mission = MissionComponent.Instance.GetMissionData(1);
        listHero.numItems = mission.hero.Length;
        // One cell only: the renderer always shows monster[0][0].
        listMonster.numItems = 1;
    }
}
