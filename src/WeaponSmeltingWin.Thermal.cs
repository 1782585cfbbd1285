/*
 * Heating step. The bar image turns toward 360 degrees, taking maxThermalTime at speed 1. Its
 * angle, as a share of a full turn, falls into the Less, Good, Bad or Worst ranges configured for
 * the chosen material. Holding the hasten button raises the speed in steps up to maxThermalSpeed,
 * and releasing it lowers the speed back to 1; each change restarts the tween over the remaining
 * angle. Reaching Good unlocks the chain, and the first pull calls OnHeatingEnd to score and stop
 * the dial.
 */
using FairyGUI;
using LitJson;
using UnityEngine;

public partial class WeaponSmeltingWin
{
		private GObject btnHasten;
		private GComponent clipFire;
		private GObject objFireStar;

		private GImage bar;
		private GImage bar1;
		private GImage bar2;
		private GImage bar3;

		//最大热度
		private float maxThermalTime;
		//最差开始时间占比
		private float badThermalValue;
		//最大倍数
		private float maxThermalSpeed;
		//当前倍速
		private float curThermalSpeed;
		//增长长按时间和递增速度
		private float hastenHold;
		private float hastenSingleSpeed;

		private ThermalType curThermalType;
		private ThermalType endThermalType;

		private GTweener thermalTweener;

		private void CacheThermal()
		{
				btnHasten = contentPane.GetChild("btn_Hasten");
				clipFire = contentPane.GetChild("clip_fire").asCom;
				clipFire.fairyBatching = true;
				clipFire.SetScale(0.5f, 0.5f);
				objFireStar = contentPane.GetChild("fireStar");
				objFireStar.asCom.fairyBatching = true;
				objFireStar.visible = false;
				btnHasten.touchable = false;
				maxThermalTime = GlobalConfMgr.Instance.GetThermalMaxTime();
				hastenHold = GlobalConfMgr.Instance.GetThermalHastenHold();
				maxThermalSpeed = GlobalConfMgr.Instance.GetThermalMaxSpeed();
				hastenSingleSpeed = GlobalConfMgr.Instance.GetThermalSingleSpeed();
		}

		private void HoldAddSpeed()
		{
				// Every hastenHold seconds the speed rises by hastenSingleSpeed, until ChangeSpeed
				// hits the cap and removes the timer; a repeat count of -1 means no end.
				Timers.inst.Add(hastenHold, -1, ChangeSpeed, hastenSingleSpeed);
		}

		private void EndAddSpeed()
		{
				// Releasing the button does not drop the speed at once. The same timer runs with a
				// negative step until speed returns to 1. Once the dial has stopped there is
				// nothing left to slow down.
				if (thermalTweener == null) return;
				// Adding ChangeSpeed again replaces the running timer's step instead of starting a
				// second timer.
				Timers.inst.Add(hastenHold, -1, ChangeSpeed, -hastenSingleSpeed);
		}

		private void StartHeating()
		{
				AudioManager.Instance.HeatingAudio(AudioName.melting);
				curStep = 2;
				aniCailiao.Play();
				ctrStep.SetSelectedIndex(2);
				InitThermalStep();
				btnHasten.touchable = true;
				btnHasten.onTouchBegin.Add(HoldAddSpeed);
				btnHasten.onTouchEnd.Add(EndAddSpeed);
				// OnDumComplate removes the chain handlers and the window is reused, so the next
				// forge adds them again.
				btnLalian.onDragStart.Add(OnDragPullStart);
				btnLalian.onDragEnd.Add(OnDragPullEnd);
				btnLalian.onPositionChanged.Add(OnDragPullMove);
				U8SDKInterface.Instance.UMCollect("BuildingLink","Heating", "1");
		}

		private void InitThermalStep()
		{
				curThermalType = ThermalType.Less;
				endThermalType = curThermalType;
				// Configured seconds become shares of a full turn. A start of 30, a good duration
				// of 10, a bad duration of 10 and a maximum of 60 give a good range from 0.5 to
				// 0.667 and a bad limit of 0.833.
				goodThermalValue[0] = GlobalConfMgr.Instance.GetThermalGoodStartTime(createInfo.itemId);
				goodThermalValue[1] = goodThermalValue[0] +
				                      GlobalConfMgr.Instance.GetThermalGoodTimeDur();
				badThermalValue = goodThermalValue[1] +
				                  GlobalConfMgr.Instance.GetThermalBadTimeDur();
				goodThermalValue[0] /= maxThermalTime;
				goodThermalValue[1] /= maxThermalTime;
				badThermalValue /= maxThermalTime;
				curThermalSpeed = 1;
				GComponent cap = contentPane.GetChild("luziCap").asCom;
				bar = cap.GetChild("n53").asImage;
				bar.rotation = 0;
				bar1 = cap.GetChild("n55").asImage;
				bar2 = cap.GetChild("n54").asImage;
				bar3 = cap.GetChild("n52").asImage;
				// bar1 marks the good range on the dial, starting at 180 degrees with a fill of
				// 0.167 in that example. bar2 and bar3 share its start but stay hidden until Bad.
				bar1.rotation = goodThermalValue[0] * 360;
				bar1.fillAmount = goodThermalValue[1] - goodThermalValue[0];
				bar2.rotation = bar1.rotation;
				bar2.fillAmount = bar1.fillAmount;
				bar2.visible = false;
				bar3.rotation = bar1.rotation;
				bar3.visible = false;
				ChangeThermal(maxThermalTime);
		}

		private void ChangeSpeed(object data)
		{
				float spd = (float)data;
				var oldSpeed = curThermalSpeed;
				curThermalSpeed += spd;
				if (curThermalSpeed > maxThermalSpeed)
				{
						curThermalSpeed = maxThermalSpeed;
						Timers.inst.Remove(ChangeSpeed);
				}
				else if (curThermalSpeed < 1)
				{
						curThermalSpeed = 1;
						Timers.inst.Remove(ChangeSpeed);
				}

				if (oldSpeed == curThermalSpeed) return;
				// The remaining angle is retimed at the new speed. At 180 degrees, with
				// maxThermalTime at 60 and speed at 2, the new tween lasts 15 seconds.
				float dur = (float) (360 - thermalTweener.value.d) / 360 * maxThermalTime / curThermalSpeed;
				float fireScale;
				if (oldSpeed < curThermalSpeed)
				{
						// The fire changes by 0.1 per step within the range 0.5 to 1, and the
						// sparks show above 0.8.
						fireScale = clipFire.scale.x + 0.1f;
						fireScale = fireScale > 1 ? 1 : fireScale;
				}
				else
				{
						fireScale = clipFire.scale.x - 0.1f;
						fireScale = fireScale < 0.5 ? 0.5f : fireScale;
				}

				objFireStar.visible = fireScale > 0.8;

				clipFire.SetScale(fireScale, fireScale);
				ChangeThermal(dur);
		}

		private void OnThermalChanged()
		{
				double rotate = thermalTweener.value.d;
				var value = (float) rotate / 360;
				// bar3 fills from the good start to the current angle.
				bar3.fillAmount = ((float) rotate - bar3.rotation) / 360;
				ThermalType tar;
				if (value < goodThermalValue[0])
				{
						tar = ThermalType.Less;
				}
				else if (value > badThermalValue)
				{
						tar = ThermalType.Worst;
				}
				else if (value > goodThermalValue[1])
				{
						tar = ThermalType.Bad;
				}
				else
				{
						tar = ThermalType.Good;
				}

				// The angle only grows, so the type moves through Less, Good, Bad and Worst, and
				// each entry acts once.
				if (curThermalType != tar)
				{
						curThermalType = tar;
						if (curThermalType == ThermalType.Bad)
						{
								bar2.visible = true;
								bar3.visible = true;
						}

						if (curThermalType == ThermalType.Good)
						{
								AudioManager.Instance.PlayOneShot(AudioName.chain);
								// During guide step 0, the dial freezes at Good: the speed timer
								// stops, the hasten button loses every listener, and the tween
								// pauses.
								if (NewGuideCompontent.Instance.HasGuideShow(0))
								{
										NewGuideCompontent.Instance.EndStep();
										Timers.inst.Remove(ChangeSpeed);
										btnHasten.touchable = false;
										btnHasten.RemoveEventListeners();
										thermalTweener.SetPaused(true);
								}
								// The chain becomes draggable only after its intro animation ends,
								// and only straight down. Its resting Y becomes posLalianStartY.
								aniLalian.Play(() =>
								{
										btnLalian.touchable = true;
										btnLalian.draggable = true;
                                        btnLalian.dragBounds = new Rect(btnLalian.x, btnLalian.y, 0, pullHeight+btnLalian.height*0.8f);
                                        
										posLalianStartY = btnLalian.y;
								});
						}
				}
		}

		private void OnHeatingEnd()
		{
				endThermalType = curThermalType;
				// Good scores 1. Otherwise the score is the unturned share of the dial, so
				// stopping at 270 degrees gives 0.25, and a finished or absent tween counts as 360
				// and gives 0.
				if (curThermalType == ThermalType.Good)
				{
						createInfo.step1 = 1;
				}
				else
				{
						double rotate = 360;

						if (thermalTweener != null)
						{
								rotate = thermalTweener.value.d;
						}

						createInfo.step1 = 1 - (float) (rotate / 360);
				}

                createInfo.thermalType = endThermalType;
				KillThermalTweener();
				AudioManager.Instance.PauseHeating();
		}

		private void ChangeThermal(float dur)
		{
				if (thermalTweener != null)
				{
						thermalTweener.Kill();
						thermalTweener._Reset();
						thermalTweener = null;
				}

				// TweenRotate starts from bar's current angle, so a restarted tween continues
				// where the previous one stopped.
				thermalTweener = bar.TweenRotate(360, dur);
				thermalTweener.OnUpdate(OnThermalChanged);
				thermalTweener.OnComplete(ThermalTweenerComplete);
		}

		private void ThermalTweenerComplete()
		{
				KillThermalTweener();
		}

		private void KillThermalTweener()
		{
				objFireStar.visible = false;
				btnHasten.touchable = false;
				Timers.inst.Remove(ChangeSpeed);				
				if (thermalTweener != null)
				{
						thermalTweener.Kill();
						thermalTweener._Reset();
						thermalTweener = null;
				}
		}
}
