/*
 * Material step of the smelting window. It fills a list with every ore item and enables only the
 * ores the weapon accepts. It confirms the amount in a separate window, then takes the items from
 * the inventory and starts heating. CacheCailiao reads comLuzi, so it must run after CacheIron.
 * OnShown calls UpdateCaiLiao before StartAddCailiao, so the cells exist and hold their configs
 * when their state is set.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public partial class WeaponSmeltingWin
{
		private GList listCailiao;
		private Transition aniCailiao;
		private List<ItemConf> cailiaoConfs;
		private List<GLoader> imgCailiaos;

		private void CacheCailiao()
		{
				listCailiao = contentPane.GetChild("cailiaoList").asCom.GetChild("list_Cailiao").asList;
				GComponent mGCailiao = comLuzi.GetChild("cailiao").asCom;
				aniCailiao = mGCailiao.GetTransition("ani_cailiao");
				int i = 0;
				imgCailiaos = new List<GLoader>();
				// The first seven children of the cailiao component are treated as the material
				// images. OnUseBack paints all of them with the chosen icon.
				for (; i < 7; i++)
				{
						GLoader img = mGCailiao.GetChildAt(i).asLoader;
						imgCailiaos.Add(img);
				}

				listCailiao.itemRenderer = UpdateCaiLiaoCell;
				listCailiao.onClickItem.Add(OnBtnCailiao);
		}

		private void StartAddCailiao()
		{
				curStep = 1;
				ctrStep.SetSelectedIndex(1);
				foreach (var c in listCailiao.GetChildren())
				{
						MaterialCell mc = (MaterialCell) c;
						// metal[0] is the required ore id. A non-zero id enables only the matching
						// cell, and zero enables every cell. metal[1] is the amount OnBtnCailiao
						// asks for.
						var metalId = curWeaponConf.metal[0];
						if (metalId != 0)
						{
								mc.SetState(metalId == mc.conf.id);
						}
						else
						{
								mc.SetState(true);								
						}
						
				}
		}




		private void UpdateCaiLiao()
		{
				cailiaoConfs = ItemConfMgr.Instance.GetConfByType(ItemType.Ores);
				listCailiao.numItems = cailiaoConfs.Count;
		}

		/// <summary>
		/// Each list item is cast to MaterialCell, so the list must produce that type.
		/// </summary>
		private void UpdateCaiLiaoCell(int index, GObject obj)
		{
				((MaterialCell)obj).SetData(cailiaoConfs[index], curWeaponConf.mould);
		}

		private void OnBtnCailiao(EventContext context)
		{
				int useNum = curWeaponConf.metal[1];
				MaterialCell cell = context.data as MaterialCell;
				// If a cell's MissionLock returns false, the click is ignored with no sound and no
				// confirmation.
				if (false == cell.MissionLock()) return;
				AudioManager.Instance.PlayOneShot(AudioName.mineral);
				ShowSureWin(cell.conf.id, useNum);
		}

		private void ShowSureWin(int id, int num)
		{
				Action<bool, int, int> action = (result, itemId, itemNum) => OnUseBack(result, itemId, itemNum);
				WindowManager.Instance.ShowWind(WinName.MaterialSureWin, id, num, action);
		}

		private void OnUseBack(bool result, int id, int num)
		{
				// A declined confirmation changes nothing, so the player stays on step 1 and can
				// pick again.
				if (result)
				{
						createInfo.itemId = id;
						createInfo.useNum = num;
						ItemComponent.Instance.SubItem(id, num);
						string path = ItemConfMgr.Instance.GetModel(id).icon;
						
						for (var i = 0; i < imgCailiaos.Count; i++)
						{
								UiUtils.SetGLoaderUrl(imgCailiaos[i], path);
						}

						GComponent lz = contentPane.GetChild("luziCap").asCom;
						Color c = GlobalConfMgr.Instance.GetMeatarilColor(id);
						lz.GetChild("n50").asImage.color = c;
						StartHeating();
						U8SDKInterface.Instance.UMCollect("UseMaterialsNum", id.ToString(), num.ToString());
				}
		}
}
