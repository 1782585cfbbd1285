/*
 * Main part of the smelting window. It names its panel and window, caches each step's widgets, and
 * moves the step controller from 0 through material (1), heating (2) and pouring (3) to 4, with
 * curStep holding the same number. Each show builds a new WeaponCreateInfo from the weapon config
 * in WinData[0].
 */
using System.Collections.Generic;
using FairyGUI;
using LitJson;
using ZeroFramework;

public partial class WeaponSmeltingWin: WindowBase
{
		private GButton btnClose;
		private Controller ctrStep;

		private WeaponsConf curWeaponConf;
		private int curStep;
		private WeaponCreateInfo createInfo;
		private float[] goodThermalValue = new float[2];

		public override string panelName
		{
				get { return "WeaponFactory"; }
		}

		public override string winName
		{
				get { return "WeaponSmeltingWin"; }
		}

		protected override void CacheComponents(GComponent panel)
		{
				base.CacheComponents(panel);
				btnClose = contentPane.GetChild("btn_Close").asButton;
				btnClose.onClick.Add(OnBackBtnClick);
				ctrStep = contentPane.GetControllerAt(0);
				ctrStep.SetSelectedIndex(0);
				// CacheIron must precede CacheCailiao, which reads comLuzi.
				CacheIron();
				CacheCailiao();
				CacheThermal();
				NewGuideCompontent.Instance.EndStep();
		}

		protected override void OnHide()
		{
				base.OnHide();
				KilllalianBackTweener();
				Timers.inst.Remove(OnIronChang);
				KillThermalTweener();
				// Hiding stops the run's timers and tweens and returns the chain animation and the
				// controller to their start, so the reused window begins from step 0.
				aniLalian.Play(0, 0, 0, 0, null);
				btnLalian.touchable = false;
				ctrStep.SetSelectedIndex(0);
		}

		protected override void OnShown()
		{
				base.OnShown();
				AudioManager.Instance.BgVolumeChanged(0.5f);
				curWeaponConf = (WeaponsConf) WinData[0];
				// Without a weapon config, the window shows but no step starts.
				if (curWeaponConf == null) return;
				createInfo = new WeaponCreateInfo(curWeaponConf);
				UpdateCaiLiao();
				StartAddCailiao();
				WeaponComponent.Instance.WeaponBuildStartTime = UnityEngine.Time.realtimeSinceStartup;
				U8SDKInterface.Instance.UMCollect("BuildingLink","Start", "1");
		}

		protected override void OnBtnClose()
		{
				base.OnBtnClose();
				KillThermalTweener();
				PanelManager.Instance.GoToPanel("Main");
		}


		private void OnBackBtnClick()
		{
				Timers.inst.Remove(ChangeSpeed);
				if (thermalTweener != null)
				{
						thermalTweener.SetPaused(true);
				}
				AudioManager.Instance.PauseHeating();
				UiUtils.PopUpWin(StringConfMgr.Instance.GetLanguage(1141), OnBtnClose, OnBackCancel);
		}

		private void OnBackCancel()
		{
				if (thermalTweener != null)
				{
						thermalTweener.SetPaused(false);
						AudioManager.Instance.HeatingAudio(AudioName.melting);
						// The back button removed the speed timer, so a raised speed is wound down
						// as if the hasten button had been released.
						if (curThermalSpeed > 1)
						{
								EndAddSpeed();
						}
				}
		}
}
