/*
 * Pouring step. The player drags the chain button down, and a timer running every 0.1 seconds
 * turns the pull depth into a flow rate. That rate drains the furnace, drives the molten iron,
 * spray and mould animations, and records the highest rate reached. When the furnace is empty,
 * OnDumComplate scores the pour, averages it with the heating score in createInfo.step1, and
 * passes createInfo to the assembly window. The first drag also ends heating through StartPutIron;
 * later drags only resume pouring.
 */
using System.Collections.Generic;
using FairyGUI;
using LitJson;
using UnityEngine;
using ZeroFramework;

public partial class WeaponSmeltingWin
{
		//流铁位置X最大偏移
		private float ironMaxX = 1;
		//流铁位置Y最大偏移
		private float ironMaxY = 0.8f;

		//铁水量
		private float surIron = 1;

		private GButton btnLalian;
		/// <summary>
		/// Chain travel that counts as a full pull. Depth is measured from posLalianStartY and
		/// capped at 1.
		/// </summary>
		private const float pullHeight = 400;
		private GComponent comLuzi;
		private GObject objKou;
		private Transition aniLuzi;
		private Transition aniLalian;
		private Transition aniIronFlow;
		private GObject objIronFlow;
		private Transition aniIronFly;
		private Transition aniIronOut;
		private bool ironOutPlayed;

		private bool laLianIsPull;
		private float posLalianStartY;
		private float aniLuziTotalTime;
		private bool ironEndPaly;
		private bool ironPlaying;
		private float ironCenterTime;
		private float ironEndTime;
		private float lastLalianY;

		private GTweener lalianBackTweener;
		private float peakIronSpeed;
		private float maxIronSpeed;
		private float curLuziAniTimePoint;
		private float goodSpeedValue;
		private float badSpeedValue;
		private int ironOutFrame = 0;

		private void CacheIron()
		{
				btnLalian = contentPane.GetChild("btn_Lalian").asButton;
				btnLalian.fairyBatching = true;
				comLuzi = contentPane.GetChild("com_Luzi").asCom;
				objKou = comLuzi.GetChild("obj_Kou");

				aniLalian = contentPane.GetTransition("ani_Startwater");
				//3,桶动画
				aniLuzi = comLuzi.GetTransition("ani_Luzi");
				aniLuziTotalTime = aniLuzi.GetLabelTime("totaleTime");
				//1，铁水动画
				GComponent iron = comLuzi.GetChild("obj_IronFlow").asCom;
				objIronFlow = iron.GetChild("obj_IronWater");
				aniIronFlow = iron.GetTransition("flow");
				ironCenterTime = aniIronFlow.GetLabelTime("center");
				ironEndTime = aniIronFlow.GetLabelTime("end");
				//2，飞铁管乌珠坨
				GComponent flying = comLuzi.GetChild("n85").asCom;
				aniIronFly = flying.GetTransition("ani_FlyIron");

				GComponent mold = contentPane.GetChild("com_Mold").asCom;
				aniIronOut = mold.GetTransition("ani_IronOut");
				//按钮事件
				btnLalian.touchable = false;

				btnLalian.onDragStart.Add(OnDragPullStart);
				btnLalian.onDragEnd.Add(OnDragPullEnd);
				btnLalian.onPositionChanged.Add(OnDragPullMove);
				goodSpeedValue = GlobalConfMgr.Instance.GetIronGoodSpeed();
				badSpeedValue = GlobalConfMgr.Instance.GetIronBadSpeed();
				maxIronSpeed = GlobalConfMgr.Instance.GetIronMaxSpeed();
		}

		private void StartPutIron()
		{
				peakIronSpeed = 0;
				surIron = 1;
				ironOutFrame = 0;
				// Heating is scored here, at the first pull, from wherever the dial stands;
				// OnHeatingEnd also stops the dial.
				OnHeatingEnd();
				curStep = 3;
				ctrStep.SetSelectedIndex(3);
				U8SDKInterface.Instance.UMCollect("BuildingLink","PutIron", "1");
		}

		private void OnDragPullStart()
		{
                
				lastLalianY = btnLalian.y;
				KilllalianBackTweener();
				laLianIsPull = true;
				// A repeat count of 0 keeps the timer running until it is removed. Adding the same
				// callback again reuses the existing timer instead of stacking a second one.
				Timers.inst.Add(0.1f, 0, OnIronChang);

				AudioManager.Instance.PlayOneShot(AudioName.chain);
				if (curStep >= 3) return;
				StartPutIron();
		}

		private void OnDragPullMove()
		{
				if (!laLianIsPull) return;

				// While guide step 6 is shown, the chain may move down at most 2 units per
				// position change.
				if (NewGuideCompontent.Instance.HasGuideShow(6))
				{
						if (btnLalian.y - lastLalianY > 2)
						{
								btnLalian.y = lastLalianY + 2;
						}

						lastLalianY = btnLalian.y;
				}

				// Pull depth scrubs the furnace tilt animation. At 200 of 400 units, drag is 0.5,
				// and the animation is held paused at half its totaleTime label.
				float drag = (btnLalian.y - posLalianStartY) / pullHeight;
				drag = drag >= 1 ? 1 : drag;
				curLuziAniTimePoint = aniLuziTotalTime * drag;
				aniLuzi.Play(1, 0, curLuziAniTimePoint, curLuziAniTimePoint);
				aniLuzi.SetPaused(true);
		}

		private void OnDragPullEnd()
		{
				AudioManager.Instance.PauseHeating();
				
				KilllalianBackTweener();
				// The chain rises back over one second. The flow timer keeps ticking meanwhile, so
				// the shrinking depth tapers the pour; it is only removed once the chain is back.
				lalianBackTweener = btnLalian.TweenMoveY(posLalianStartY, 1);
				lalianBackTweener.OnComplete(() =>
				{
						Timers.inst.Remove(OnIronChang);
						laLianIsPull = false;
				});
				aniLuzi.Play(1, 0, curLuziAniTimePoint, 0);
		}

		private void KilllalianBackTweener()
		{
				if (lalianBackTweener != null)
				{
						lalianBackTweener.Kill();
						lalianBackTweener = null;
				}
		}

		private void OnIronChang(object param)
		{
				float drag = (btnLalian.y - posLalianStartY) / pullHeight;
				drag = drag >= 1 ? 1 : drag;
				// Iron flows only when pull depth exceeds the share already poured. With surIron
				// at 0.6 and drag at 0.5, speed is 0.1, scaleY is 1.1, and surIron drops by 0.022
				// to 0.578. At a drag of 0.3, speed is negative and nothing flows.
				float speed = surIron - (1 - drag);
				if (speed > 0)
				{
						float scaleY = 1 + speed;
						scaleY = scaleY > maxIronSpeed ? maxIronSpeed : scaleY;
						peakIronSpeed = scaleY > peakIronSpeed ? scaleY : peakIronSpeed;
						surIron -= 0.02f * scaleY;

						if (surIron <= 0)
						{
								ironPlaying = false;
								ironEndPaly = true;
								Timers.inst.Remove(OnIronChang);
								// This is the only path that runs OnDumComplate, after the flow
								// animation plays from center to end.
								aniIronFlow.Play(1, 0, ironCenterTime, ironEndTime, OnDumComplate);
						}
						else
						{
								ironEndPaly = false;
								float xScale = scaleY - 1;
								objIronFlow.scaleX = xScale < 0.2f ? 0.2f : xScale;
								if (ironPlaying == false)
								{
										// The first tick of each stream plays the flow animation
										// up to its center label and starts the solution audio.
										aniIronFlow.Play(1, 0, 0, ironCenterTime);
										objIronFlow.y = 0;
										AudioManager.Instance.HeatingAudio(AudioName.solution);
										ironPlaying = true;
										ironEndPaly = false;
								}

								// Above goodSpeedValue, the spray and mould-fill animations run
								// and ironOutFrame counts ticks. Falling back below pauses the
								// mould animation, which later resumes where it stopped.
								if (scaleY > goodSpeedValue)
								{
										if (!aniIronFly.playing)
										{
												aniIronFly.Play();
										}

										if (!aniIronOut.playing)
										{
												if (!ironOutPlayed)
												{
														aniIronOut.Play();
														ironOutPlayed = true;
												}
												else
												{
														aniIronOut.SetPaused(false);
												}
										}
										ironOutFrame++;
								}
								else if(aniIronOut.playing)
								{
										aniIronOut.SetPaused(true);
								}

								// Traced: a speed of 0.1 becomes 0.25, giving a spout scale of
								// 0.25 by 0.05. When no iron flows, speed is 0 and the spout
								// shrinks to nothing.
								speed += 0.15f;
						}
				}
				else
				{
						speed = 0;
						if (ironEndPaly == false)
						{
								aniIronFlow.Play(1, 0, ironCenterTime, ironEndTime);
								ironEndPaly = true;
								ironPlaying = false;
						}
				}

				objKou.SetScale(speed * ironMaxX, speed * speed * ironMaxX * ironMaxY);
		}

		private void OnDumComplate()
		{
				btnLalian.touchable = false;
				btnLalian.onDragStart.Remove(OnDragPullStart);
				btnLalian.onDragEnd.Remove(OnDragPullEnd);
				btnLalian.onPositionChanged.Remove(OnDragPullMove);
				KilllalianBackTweener();
				// Six or fewer ticks above the good rate (about 0.6 seconds) still rate Good. Bad
				// and Worst, split at badSpeedValue, score alike: with good at 1.3 and peak at
				// 1.5, the pour adds 1 - 0.2/1.5, about 0.87.
				if (peakIronSpeed <= goodSpeedValue || ironOutFrame <= 6)
				{
						createInfo.ironSpeedType = IronSpeedType.Good;
						createInfo.step1 += 1;
				}
				else if (peakIronSpeed > goodSpeedValue && peakIronSpeed < badSpeedValue)
				{
						createInfo.ironSpeedType = IronSpeedType.Bad;
						createInfo.step1 += 1 - ((peakIronSpeed - goodSpeedValue) / peakIronSpeed);
				}
				else
				{
						createInfo.ironSpeedType = IronSpeedType.Worst;
						createInfo.step1 += 1 - ((peakIronSpeed - goodSpeedValue) / peakIronSpeed);
				}

				// Halving averages the heating score with this pour score, each between 0 and 1,
				// so a Good heat and a Good pour give 1.
				createInfo.step1 *= 0.5f;
				ctrStep.SetSelectedIndex(4);

				// Closing waits for the furnace gear to stop, then passes createInfo to assembly.
				// The listener removes itself: Hide moves the controller again, and the gear's
				// next stop must not reopen assembly.
				comLuzi.onGearStop.Add(() =>
				{
						comLuzi.onGearStop.Clear();
						Hide();
						AudioManager.Instance.PauseHeating();
						WindowManager.Instance.ShowWind(WinName.WeaponAssembleWin, createInfo);
				});
		}
}
