/// <summary>
/// Every event the game dispatches or listens for through EventManager.
/// </summary>
public enum EventName
{
    CoinChange,
    CompleteHookTask,
    DiaChange,
    FirstGamePlotEnd,
    HeroAtk,
    HeroAtkEnd,
    LoadingEnd,
    OnActorDie,
    OnActorHpChanged,
    OnBatchChanged,
    OnCallHero,
    OnCurWeaponSmelt,
    OnEquiped,
    OnGuideStart,
    OnHeroEnterMain,
    OnIntegralChange,
    OnItemChanged,
    OnRepaired,
    OnSelectdModel,
    OnTaskWinHide,
    OnWinHide,
    OnWinShow,
    PosChanaged,
    SceneLoaded,
    UnlockCarSkillWhenVictory,
    UpdateBluePintViewAfterAD,
    UpdateTasks,
}
