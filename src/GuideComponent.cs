/*
 * Runs a numbered tutorial one step at a time. guideid holds the current step, Init loads it from
 * stored data, and EndGuide advances it by one. IsExecuteGuide is the entry point; when it decides
 * a step should run, it calls ExecuteGuide. ExecuteGuide builds, once, a full-screen guide view
 * with a sized hole (mask) and a pointer, and for assembly steps a translucent part shadow.
 * MoveHole then places them at the target and starts the pointer animation. EndGuide must receive
 * the matching step id to tear down step objects, fire complateBack and move on, while the public
 * predicates let other code ask which step range is active.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using Spine;
using System;
using Spine.Unity;
using ZeroFramework;

public class GuideComponent : Singleton<GuideComponent>
{
     /// <summary>
     /// Current step number, starting at 1; most branches below key on its exact value.
     /// </summary>
     private int guideid;                                    
     private List<GuideConf> guideConfs;                     
     /// <summary>
     /// Set when a step starts and cleared by EndGuide; it differs only in case from isGuiding
     /// below, which decides whether any guiding happens at all.
     /// </summary>
     private bool isguiding;                                
     private List<int> bigIDs;
     private GuideConf guideConf;                            
     private GComponent guideView;                           
     private GGraph mask;                                    
     private GComponent pointer;                             
     private Transition trans;                               
     private Vector2 position;                               
     /// <summary>
     /// Invoked once by the next successful EndGuide and then cleared, so a callback must be set
     /// again for each step.
     /// </summary>
     public Action complateBack;                             
     /// <summary>
     /// Target of the pointer's looping tween on part-assembly steps; it ends up holding the
     /// shadow's position.
     /// </summary>
     private Vector2 partPos;                                
     /// <summary>
     /// At most one part shadow exists at a time; while it is set, shadow steps in ExecuteGuide
     /// return early, so EndGuide has to dispose it before the next one can be built.
     /// </summary>
     private GObject shadow;                                 
     private float RWidth = 1080;                           
     private float RHeight = 1920;                          
     /// <summary>
     /// Centre of the rectangle passed to GetPosition; step 65 places its shadow here and loops the
     /// pointer towards it.
     /// </summary>
     private Vector3 curPos;                                
     /// <summary>
     /// Top-centre point from GetBowPosition, where the bow shadow goes on steps 34 and 35.
     /// </summary>
     private Vector3 curbowPos;                             
     /// <summary>
     /// Pointer tween target on step 49, set through GetHammerPos.
     /// </summary>
     private Vector3 hammerPos1;                            
     private Vector3 hammerPos2;                            
     private Vector3 hammerPos3;                            
     private Vector3 hammerPos4;                            
     private Vector3 hammerPos5;                            
     /// <summary>
     /// Y threshold set by CriticalPoints that chooses between two hole sizes on steps 22, 41, 44,
     /// 58 and 67.
     /// </summary>
     private float criticalPoint = 0;                       
     private bool isPlaying = true;                         
     /// <summary>
     /// Master switch: Init sets it false, and while it is false IsExecuteGuide and EndGuide return
     /// at once.
     /// </summary>
     private bool isGuiding = false;                        
     public bool guidingFromGM = false;
     private GComponent swordEffect;
     private GComponent swordEffectOther;

     public override void Init()
     {
          base.Init();
          // A stored 0, which is also the default when nothing was saved, is treated as step 1;
          // any other stored value, such as 12, resumes at that step.
          guideid = DataUtils.GetIntData("guideid", 0);
          guideid = guideid == 0 ? 1 : guideid;
          isGuiding = false;
          int savedGuiding;
          // The stored entry is parsed as an int: "1" gives true, any other number gives false,
          // and a missing or non-numeric value fails the parse and also gives false.
          if (int.TryParse(DataUtils.GetStringData("isguiding"), out savedGuiding))
          {
               guidingFromGM = savedGuiding == 1 ? true : false;
          }
          else
          {
               guidingFromGM = false;
          }
     }

     public bool IsExecuteGuideNew(GuideTrigger trigger, int id)
     {
          return IsExecuteGuide(trigger, id);
     }

     /// <summary>
     /// Returns false with no side effects when guiding is off, at step 71, or when GuideConfMgr
     /// has no config for the current step; the looked-up config stays in guideConf, where
     /// ExecuteGuide later reads its prompt.
     /// </summary>
     public bool IsExecuteGuide(GuideTrigger trigger, int id, Vector3 position = new Vector3())
     {
	    if (!isGuiding)
	    {
	         return false;
	    }

          if (guideid == 71)
          {
               return false;
          }

          bool isExecuteGuide = false;                    

          guideConf = Singleton<GuideConfMgr>.Instance.GetModel(guideid);

          if (guideConf == null)
          {
               return false;
          }

          switch (trigger)
          {
               case GuideTrigger.type0:
                    isExecuteGuide = false;
                    break;
               case GuideTrigger.type1:
                    break;
               case GuideTrigger.type2:
                    break;
               case GuideTrigger.type3:
                    break;
               case GuideTrigger.type4:
                    break;
               case GuideTrigger.type5:
                    break;
               case GuideTrigger.type6:
                    break;
               case GuideTrigger.type7:
                    break;
          }

          // The step is marked active and laid out only when the trigger decision leaves
          // isExecuteGuide true.
          if (isExecuteGuide)
          {
               isguiding = true;
               ExecuteGuide(position);
          }

          return isExecuteGuide;
     }

     /// <summary>
     /// position is the target point in GRoot coordinates; MoveHole moves the hole and pointer
     /// there at the end, unless a shadow step returns first. guideConf must already hold this
     /// step's config.
     /// </summary>
     public void ExecuteGuide(Vector3 position)
    {
	    //get the hole gcom
	    if (guideView == null)
	    {
		    // Built once and reused across steps: centred on GRoot, sized to it, and kept the same
		    // size by the relation when the root resizes.
		    guideView = UIPackage.CreateObject("GeneralWindow", "guideView").asCom;
		    GRoot.inst.AddChild(guideView);
		    guideView.SetPivot(0.5f, 0.5f);
		    guideView.SetPosition(GRoot.inst.width * 0.5f, GRoot.inst.height * 0.5f, 0);
		    guideView.SetSize(GRoot.inst.width, GRoot.inst.height);
		    guideView.AddRelation(GRoot.inst, RelationType.Size);
		    mask = guideView.GetChild("circleMask").asGraph;
		    mask.SetPivot(0.5f, 0.5f);
		    // The hole does not catch hits itself.
		    mask.touchable = false;
		    guideView.sortingOrder = 5;
	    }
	    mask.visible = true;
	    //get the pointer gcom
	    if (pointer == null)
	    {
		    pointer = UIPackage.CreateObject("GeneralWindow", "pointer").asCom;
		    GRoot.inst.AddChild(pointer);
		    pointer.SetPivot(0.5f, 0.5f);
		    pointer.SetPosition(-700f, 850f, 0);
		    trans = pointer.GetTransition("guideEffect");
		    pointer.touchable = false;
		    pointer.sortingOrder = 5;
	    }
	    pointer.visible = true;

	    // Reset on every call because the part steps below set it to 0; without this, it would
	    // stay transparent on later steps.
	    guideView.GetChildAt(0).alpha = 1;

	    // These if blocks are not exclusive; when an id appears in more than one, the last
	    // matching DrawRect sets the hole size. The +10 adds a margin: 381+10 by 145+10 gives a
	    // 391x155 hole.
	    if (guideid == 1)
	    {
		    mask.DrawRect(381f + 10 , 145f + 10, 0, Color.white, Color.white);
	    }

	    if (guideid == 2 || guideid == 28 || guideid == 47 || guideid == 57 || guideid == 61)
	    {
		    mask.DrawRect(214f + 10, 125f + 10, 0, Color.white, Color.white);
	    }
	    if (guideid == 3 || guideid == 29 || guideid == 43 || guideid == 46 || guideid == 48 || guideid == 60 || guideid == 62)
	    {
		    mask.DrawRect(472f, 1044f, 0, Color.white, Color.white);
	    }
	    if (guideid == 4 || guideid == 30)
	    {
		    mask.DrawRect(150, 170, 0, Color.white, Color.white);
	    }
	    if (guideid == 5 || guideid == 31)
	    {
		    mask.DrawRect(350, 150, 0, Color.white, Color.white);
	    }
	    if (guideid == 6 || guideid == 32)
	    {
		    mask.DrawRect(194, 272, 0, Color.white, Color.white);
	    }
	    if (guideid == 7 || guideid == 33)
	    {
		    executeSword = true;
		    mask.DrawRect(185, 700, 0, Color.white, Color.white);
		    mask.SetPivot(0.5f, 0.15f);
	    }
	    if (guideid == 17 || guideid == 18 || guideid == 19 || guideid == 36 || guideid == 37 || guideid == 38 || guideid == 54 || guideid == 55 || guideid == 56 || guideid == 63 || guideid == 65)
	    {
		    mask.DrawRect(240f, 249f, 0, Color.white, Color.white);
		    // These steps keep the hole but make the view's first child fully transparent.
		    guideView.GetChildAt(0).alpha = 0;
	    }
	    if (guideid == 34)
	    {
		    mask.DrawRect(800, 800, 0, Color.white, Color.white);
		    mask.SetPivot(0.8f, 0.5f);
	    }
	    if (guideid == 35)
	    {
		    mask.DrawRect(800, 800, 0, Color.white, Color.white);
		    mask.SetPivot(0.8f, 0.5f);
	    }
	    if (guideid == 20 || guideid == 39 || guideid == 57 || guideid == 66)
	    {
		    mask.DrawRect(400, 150, 0, Color.white, Color.white);
	    }
	    if (guideid == 21 || guideid == 26 || guideid == 40)
	    {
		    mask.DrawRect(300, 110, 0, Color.white, Color.white);
	    }
	    if (guideid == 27)
	    {
		    mask.DrawRect(128, 128, 0, Color.white, Color.white);
	    }
	    if (guideid == 42 || guideid == 45 || guideid == 59 || guideid == 68)
	    {
		    mask.DrawRect(370, 115, 0, Color.white, Color.white);
	    }

	    if (guideid == 22 || guideid == 41 || guideid == 44 || guideid == 58 || guideid == 67)
	    {
		    // CriticalPoints must run before this call. With criticalPoint 900, a target at y 1000
		    // gets the 200x300 hole, and a target at y 800 gets 224x135.
		    if (position.y > criticalPoint)
		    {
			    mask.DrawRect(200, 300, 0, Color.white, Color.white);
		    }
		    else
		    {
			    mask.DrawRect(214 + 10, 125 + 10, 0, Color.white, Color.white);
		    }
	    }
	    if (guideid == 23)
	    {
		    mask.DrawRect(200, 70, 0, Color.white, Color.white);
	    }
	    if (guideid == GuideSystemID.CheBinYinDaoId4Pos2)
	    {
		    mask.DrawRect(250, 80, 0, Color.white, Color.white);
	    }
	    if (guideid == 25)
	    {
		    mask.DrawRect(80, 80, 0, Color.white, Color.white);
	    }
	    if (guideid == 49 || guideid == 50 || guideid == 51 || guideid == 52 || guideid == 53)
	    {
		    mask.DrawRect(2000, 4000, 0, Color.white, Color.white);
	    }
	    if (guideid == 64)
	    {
		    mask.DrawRect(650f, 750f, 0, Color.white, Color.white);
        }

	    if (guideid == 69)
        {
		    mask.DrawRect(399f, 194f, 0, Color.white, Color.white);
        }
        
	    if (guideid == 70)
        {
            mask.DrawRect(873f, 312f, 0, Color.white, Color.white);
        }

	    // Runs after the hole size is set because InstantiateGuideTip positions the tip from
	    // mask.height.
	    if (guideConf.prompt != 0)
	    {
		    InstantiateGuideTip(guideConf.prompt, position);
	    }

	    // Steps 9 to 16 hide the view and the pointer, yet MoveHole still runs, moves them and
	    // plays the pointer animation.
	    if (guideid == 9 || guideid == 10 || guideid == 11 || guideid == 12 || guideid == 13 || guideid == 14 || guideid == 15 || guideid == 16)
	    {
		    if (guideView != null)
		    {
			    guideView.visible = false;
		    }
		    if (pointer != null)
		    {
			    pointer.visible = false;
		    }
	    }
	    if (guideid == 17)
	    {
		    // Step 17 also removes the sword effect kept from earlier steps.
		    executeSword = false;
		    if (swordEffect != null)
		    {
			    swordEffect.Dispose();
			    swordEffect = null;
		    }
		    if (shadow != null)
		    {
			    // Returning here also skips MoveHole, so the pointer and hole stay where they were
			    // while a shadow exists.
			    return;
		    }
		    // WeaponAssembleWin must be open: the as cast yields null otherwise, and the next line
		    // would throw a NullReferenceException.
		    var win = Singleton<ZeroFramework.WindowManager>.Instance.GetWindow("WeaponAssembleWin") as WeaponAssembleWin;
		    partPos = win.GetAssembDownPos();
		    shadow = UIPackage.CreateObject("Resources", "hand");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 0f);
		    shadow.SetScale(1f, 1f);
		    shadow.alpha = 0.5f;
		    // Lifted by its own height, so with a top pivot the hand's bottom edge sits on the
		    // assemble position.
		    shadow.SetPosition(partPos.x, partPos.y - shadow.height, 0);
		    partPos = shadow.position;
	    }
	    if (guideid == 18)
	    {
		    if (shadow != null)
		    {
			    return;
		    }
		    var win = Singleton<ZeroFramework.WindowManager>.Instance.GetWindow("WeaponAssembleWin") as WeaponAssembleWin;
		    partPos = win.GetAssembDownPos();
		    shadow = UIPackage.CreateObject("Resources", "shank");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 1.2f);
		    shadow.SetScale(1f, 1f);
		    shadow.alpha = 0.5f;
		    shadow.SetPosition(partPos.x, partPos.y, 0);
		    partPos = shadow.position;
	    }
	    if (guideid == 19)
	    {
		    if (shadow != null)
		    {
			    return;
		    }
		    var win = Singleton<ZeroFramework.WindowManager>.Instance.GetWindow("WeaponAssembleWin") as WeaponAssembleWin;
		    partPos = win.GetAssembDownPos();
		    shadow = UIPackage.CreateObject("Resources", "hat");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 0.25f);
		    shadow.SetScale(1f, 1f);
		    shadow.alpha = 0.5f;
		    shadow.SetPosition(partPos.x, partPos.y - 223, 0);
		    partPos = shadow.position;
	    }
	    if (guideid == 36)
	    {
		    if (shadow != null)
		    {
			    return;
		    }
		    var win = Singleton<ZeroFramework.WindowManager>.Instance.GetWindow("WeaponAssembleWin") as WeaponAssembleWin;
		    // Unlike most part steps, this reads GetAssembPos(true) instead of the down position.
		    partPos = win.GetAssembPos(true);
		    shadow = UIPackage.CreateObject("Resources", "shank");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 1f);
		    shadow.SetScale(1f, 1f);
		    shadow.alpha = 0.5f;
		    shadow.SetPosition(partPos.x, partPos.y, 0);
		    partPos = shadow.position;
	    }
	    if (guideid == 34 || guideid == 35)
	    {
		    if (shadow != null)
		    {
			    return;
		    }
		    // Reads curbowPos, so GetBowPosition must be called before step 34 or 35 runs.
		    partPos = curbowPos;
		    shadow = UIPackage.CreateObject("Resources", "bowshadow");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 0f);
		    shadow.touchable = false;
		    shadow.grayed = true;
		    shadow.alpha = 0.5f;
		    shadow.SetPosition(partPos.x, partPos.y, 0);
		    partPos = shadow.position;
	    }
	    if (guideid == 37)
	    {
		    if (shadow != null)
		    {
			    return;
		    }
		    var win = Singleton<ZeroFramework.WindowManager>.Instance.GetWindow("WeaponAssembleWin") as WeaponAssembleWin;
		    partPos = win.GetAssembDownPos();
		    shadow = UIPackage.CreateObject("Resources", "arrowhead");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 0.2f);
		    shadow.SetScale(1f, -1f);
		    shadow.rotation = 180f;
		    shadow.alpha = 0.5f;
		    shadow.SetPosition(partPos.x, partPos.y - 200, 0);
		    partPos = shadow.position;
	    }
	    if (guideid == 38)
	    {
		    if (shadow != null)
		    {
			    return;
		    }
		    var win = Singleton<ZeroFramework.WindowManager>.Instance.GetWindow("WeaponAssembleWin") as WeaponAssembleWin;
		    partPos = win.GetAssembDownPos();
		    shadow = UIPackage.CreateObject("Resources", "arrowfair");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 0.95f);
		    shadow.SetScale(1f, 1f);
		    shadow.alpha = 0.5f;
		    shadow.SetPosition(partPos.x, partPos.y, 0);
		    partPos = shadow.position;
	    }
	    if (guideid == 54)
	    {
		    if (shadow != null)
		    {
			    return;
		    }
		    var win = Singleton<ZeroFramework.WindowManager>.Instance.GetWindow("WeaponAssembleWin") as WeaponAssembleWin;
		    partPos = win.GetAssembDownPos();
		    shadow = UIPackage.CreateObject("Resources", "pole");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 1f);
		    shadow.SetScale(1f, 1f);
		    shadow.alpha = 0.5f;
		    shadow.SetPosition(partPos.x, partPos.y, 0);
		    partPos = shadow.position;
	    }
	    if (guideid == 55)
	    {
		    if (shadow != null)
		    {
			    return;
		    }
		    var win = Singleton<ZeroFramework.WindowManager>.Instance.GetWindow("WeaponAssembleWin") as WeaponAssembleWin;
		    partPos = win.GetAssembDownPos();
		    shadow = UIPackage.CreateObject("Resources", "shank");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 1f);
		    shadow.SetScale(1f, 1f);
		    shadow.alpha = 0.5f;
		    shadow.SetPosition(partPos.x, partPos.y, 0);
		    partPos = shadow.position;
	    }
	    if (guideid == 56)
	    {
		    if (shadow != null)
		    {
			    return;
		    }
		    var win = Singleton<ZeroFramework.WindowManager>.Instance.GetWindow("WeaponAssembleWin") as WeaponAssembleWin;
		    partPos = win.GetAssembDownPos();
		    shadow = UIPackage.CreateObject("Resources", "hat");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 1f);
		    shadow.SetScale(1f, 1f);
		    shadow.alpha = 0.5f;
		    shadow.SetPosition(partPos.x, partPos.y, 0);
		    partPos = shadow.position;
	    }
	    if (guideid == 65)
	    {
		    if (shadow != null)
		    {
			    return;
		    }
		    var win = Singleton<ZeroFramework.WindowManager>.Instance.GetWindow("WeaponAssembleWin") as WeaponAssembleWin;
		    // The shadow is placed at curPos, so GetPosition must run before step 65; partPos ends
		    // up as the shadow's position.
		    partPos = win.GetAssembPos(true);
		    shadow = UIPackage.CreateObject("Resources", "shieldshadow");
		    GRoot.inst.AddChild(shadow);
		    shadow.SetPivot(0.5f, 0.5f);
		    shadow.grayed = true;
		    shadow.alpha = 0.5f;
		    shadow.SetPosition(curPos.x, curPos.y, 0);
		    partPos = shadow.position;

	    }
	    MoveHole(position);
    }

     /// <summary>
     /// Ignored unless guiding is on, the id is the current step and that step was started, so a
     /// stale or repeated call does nothing. On success it fires complateBack, reports the finished
     /// id, removes the tip and advances the step: EndGuide(17) moves guideid to 18.
     /// </summary>
     public void EndGuide(int id)
     {
	    if (!isGuiding)
	    {
	     return;
	    }

	    if (id != guideid || !isguiding)
          {
               return;
          }

          // Between steps the hole goes back to a 256x256 ellipse.
          mask.DrawEllipse(256, 256, Color.white);
          if (id == 17 || id == 18 || id == 19 || id == 34 || id == 36 || id == 37 || id == 38 || id == 54 || id == 55 || id == 56 || id == 65)
          {
               // The part steps, bow 34 and shield 65 included, dispose the pointer because its
               // animation would otherwise keep moving it, and their shadow, so that the next step
               // lays out its own; ExecuteGuide creates a new pointer next time.
               mask.visible = false;
               if (pointer != null)
               {
                    pointer.Dispose();
                    pointer = null;
               }
               if (shadow != null)
               {
                    shadow.Dispose();
                    shadow = null;
               }
          }
          if (complateBack != null)
          {
               complateBack();
               complateBack = null;
          }
          // Sent before the increment, so the reported value is the step just finished.
          U8SDKInterface.Instance.UMCollect("guide", "guide", guideid.ToString());
          DestroyBubbleTip();
          guideid += 1;
          isguiding = false;
     }

# region 动画

     /// <summary>
     /// Puts the pointer and hole at the target, then starts one pointer animation chosen by step.
     /// Steps 7/33, 34, 35 and 64 use named transitions; the part steps, 49 and 65 use looping
     /// tweens; every other step plays the guideEffect transition.
     /// </summary>
     private void MoveHole(Vector3 position)
     {
	    pointer.SetPosition(position.x, position.y, 0);
	    mask.SetPosition(position.x, position.y, 0);
	    if (guideid == 50 || guideid == 51 || guideid == 52 || guideid == 53)
	    {
		    pointer.visible = false;
	    }
	    if (guideid == 7 || guideid == 33)
	    {
		    pointer.GetTransition("pull").Play();
	    }
	    else if (guideid == 17 || guideid == 18 || guideid == 19 || guideid == 36 || guideid == 37 || guideid == 38 || guideid == 54 || guideid == 55 || guideid == 56)
	    {
		    // Loops between the target and partPos, stopping by itself after 9999 passes.
		    PartAssembleMoveToPos(pointer, partPos, position, 1f, 9999);
	    }
	    else if (guideid == 34)
	    {
		    pointer.GetTransition("bowUp").Play();
	    }
	    else if (guideid == 35)
	    {
		    pointer.GetTransition("bowDown").Play();
	    }
	    else if (guideid == 49)
	    {
		    MoveToPos(pointer, hammerPos1, position, 1f, 9999);
	    }
	    else if (guideid == 64)
	    {
		    pointer.GetTransition("shieldPaint").Play();
	    }
	    else if (guideid == 65)
	    {
		    MoveToPos(pointer, curPos, position, 1f, 9999);
	    }
	    else
	    {
		    trans.Play();
	    }
	    if (guideid == 27)
	    {
		    // Step 27 also has MaskComponent destroy its mask.
		    Singleton<MaskComponent>.Instance.DestroyMask();
	    }
     }

     /// <summary>
     /// Disposes the view and pointer only on steps 43, 46, 60 and 62; ExecuteGuide rebuilds both
     /// on its next call because it checks for null.
     /// </summary>
     public void DestroyCom()
     {
	    if (guideid == 43 || guideid == 46 || guideid == 60 || guideid == 62)
	    {
		    if (guideView != null)
		    {
			    guideView.Dispose();
			    guideView = null;
		    }
		    if (pointer != null)
		    {
			    pointer.Dispose();
			    pointer = null;
		    }
	    }
     }

     /// <summary>
     /// Each pass moves obj horizontally to endPos.x at startPos.y, then vertically to endPos, then
     /// snaps back to startPos and recurses with time minus one, so a pass takes twice duration.
     /// With start (500,1200) and end (300,800), it goes to (300,1200), then (300,800), then jumps
     /// back; it stops when time reaches 0.
     /// </summary>
     private void PartAssembleMoveToPos(GObject obj, Vector3 endPos, Vector3 startPos, float duration, float time)
     {
	    if (time == 0)
	    {
		    return;
	    }
	    GTweenerEx.MovePos(obj, new Vector2(endPos.x, startPos.y), duration).OnComplete(() =>
	    {
		    GTweenerEx.MovePos(obj, new Vector2(endPos.x, endPos.y), duration).OnComplete(() =>
		    {
			    obj.SetPosition(startPos.x, startPos.y, 0);
			    time = time - 1;
			    PartAssembleMoveToPos(obj, endPos, startPos, duration, time);
		    });
	    });
     }

     /// <summary>
     /// Straight-line form: tween to endPos over duration, snap back to startPos, and repeat until
     /// time counts down to 0.
     /// </summary>
     private void MoveToPos(GObject obj, Vector3 endPos, Vector3 startPos, float duration, float time)
     {
	    if (time == 0)
	    {
		    return;
	    }
	    GTweenerEx.MovePos(obj, endPos, duration).OnComplete(() =>
	    {
		    obj.SetPosition(startPos.x, startPos.y, 0);
		    time = time - 1;
		    MoveToPos(obj, endPos, startPos, duration, time);
	    });
     }

# endregion

     /// <summary>
     /// Stores the centre of a rectangle given its corner and size: pos (100,200) with size 80x60
     /// gives (140,230).
     /// </summary>
     public void GetPosition(Vector3 pos, float width, float height)
     {
	    float x = pos.x + width * 0.5f;
	    float y = pos.y + height * 0.5f ;
	    curPos = new Vector3(x, y, 0);
     }

     /// <summary>
     /// Keeps pos.y, so the stored point is the top centre: pos (100,200) and width 80 give
     /// (140,200).
     /// </summary>
     public void GetBowPosition(Vector3 pos, float width, float height)
     {
	    float x = pos.x + width * 0.5f;
	    float y = pos.y ;
	    curbowPos = new Vector3(x, y, 0); 
     }

     public void GetHammerPos(Vector3 pos1)
     {
	    hammerPos1 = pos1;
     }

     /// <summary>
     /// True on steps 8 to 16 and 49 to 53, for example 12 or 50, and false on 17.
     /// </summary>
     public bool NeedCalculatePosition()
     {
	    return ((guideid >= 8 && guideid <= 16) || (guideid >= 49 && guideid <= 53));
     }

     public bool DisposeHammerShadow()
     {
	    return guideid == 53;
     }

     /// <summary>
     /// Bounds are inclusive, as in the other predicates: step 56 gives true and 57 gives false.
     /// </summary>
     public bool NeedEndGuide()
     {
	    return guideid <= 56;
     }

     public bool SelectWin()
     {
	    return guideid <= 69;
     }

     public bool GuideSwordAni()
     {
	    return guideid == 8;
     }

     public bool SwordGuide()
     {
	    return guideid >= 8 && guideid <= 16;
     }

     public bool HammerGuide()
     {
	    return guideid == 46;
     }

     public bool WeaponDataWinGuide()
     {
	    return guideid >= 22 && guideid <= 68;
     }

     public bool GuideAfterDialogue()
     {
	    return guideid >= 2 && guideid <= 67;
     }

     public bool GuideSixtyNineToSeventy()
     {
	    return (guideid >= 69 && guideid <= 70);
     }

     /// <summary>
     /// Sets the threshold that ExecuteGuide compares position.y against for the steps that share
     /// the 200x300 hole.
     /// </summary>
     public void CriticalPoints(float criticalPoint)
     {
	    this.criticalPoint= criticalPoint;
     }

     public bool SeventeenToSixtysix()
     {
	    return guideid >= 17 && guideid <= 66;
     }

     public bool CarSkillGuide()
     {
	    return guideid == 27;
     }

     public void OnShieldTouchBegin()
     {
	    // The pointer is only hidden; ExecuteGuide makes it visible again on the next step.
	    if (pointer != null)
	    {
		    pointer.visible = false;
	    }
     }

     public bool TouchShieldGuideidSixtyFour()
     {
	    return guideid == 64;
     }

     public bool SmeltingGuide()
     {
	    return guideid == 6 || guideid == 32;
     }

     /// <summary>
     /// Only on step 22: lowers by one the first weapon whose index is not -1 and whose durability
     /// is above 1, then stops. At most one weapon changes and none drops below 1; durabilities 1
     /// and 5 become 1 and 4.
     /// </summary>
     public void ReduceWeaponNud()
     {
	    if (guideid == 22)
	    {
		    var weaponInfos = Singleton<WeaponComponent>.Instance.WeaponInfos;
		    for (int i = 0; i < weaponInfos.Count; i++)
		    {
			    if (weaponInfos[i].index != -1 && weaponInfos[i].curDurability > 1)
			    {
				    weaponInfos[i].curDurability -= 1;
				    // The changed list is assigned back to the property before returning.
				    Singleton<WeaponComponent>.Instance.WeaponInfos = weaponInfos;
				    return;
			    }
		    }
	    }
     }

    private bool executeSword;
    /// <summary>
    /// Builds the tip only when none exists, so its text and position stay from the first call
    /// until EndGuide removes it. x is always the screen centre, and y defaults to 1.75 hole
    /// heights above the target: target y 1000 with hole height 135 gives 763.75.
    /// </summary>
    private void InstantiateGuideTip(int languageTip, Vector3 position)
    {
	    if (bubbleTip == null)
	    {
		    bubbleTip = UIPackage.CreateObject("Resources", "guideTips").asCom;
		    GRoot.inst.AddChild(bubbleTip);
		    bubbleTip.sortingOrder = 100;
		    bubbleTip.touchable = false;
		    bubbleTip.SetPivot(0.5f, 0.5f);
		    float x = GRoot.inst.width * 0.5f;
		    float y = position.y - mask.height * 1.75f;
		    // Per-step overrides: some offset from the target by a share of the hole height, with
		    // steps 5 and 70 going below it; others use a fixed share of screen height, e.g. 0.08
		    // of 1920 is 153.6.
		    switch (guideid)
		    {
			    case 3:
			    case 43:
				    y = position.y - mask.height * 0.6f;
				    break;
			    case 5:
				    y = position.y + mask.height * 1 ;
				    break;
			    case 6:
				    y = position.y - mask.height * 1 ;
				    break;
			    case 7:
				    y = position.y - mask.height * 0.35f;
				    break;
			    case 8:
			    case 34:
			    case 35:
            case 49:
	        case 50:
	        case 51:
	        case 52:
	        case 53:
                y = GRoot.inst.height * 0.08f;
				    break;
				case 63:
				case 64:
				    y = GRoot.inst.height * 0.23f;
				    break;
				case 17:
				case 18:
					y = GRoot.inst.height * 0.3f;
					break;
				case 23:
					y = GRoot.inst.height * 0.25f;
					break;
            case 70:
                y = position.y + mask.height;
                break;
        }
			bubbleTip.SetPosition(x, y, 0);
			bubbleTip.GetChild("txt_Tips").asTextField.text = Singleton<StringConfMgr>.Instance.GetLanguage(languageTip);
			if (guideid == 17 || guideid == 18)
			{
				bubbleTip.GetControllerAt(0).SetSelectedIndex(1);
			}
	    }
    }

     private void DestroyBubbleTip()
     {
	    if (bubbleTip != null)
	    {
		    bubbleTip.Dispose();
		    bubbleTip = null;
	    }
     }

# region 锤子引擎场景

     /// <summary>
     /// The single live tip, created by InstantiateGuideTip and disposed by DestroyBubbleTip.
     /// </summary>
     private GComponent bubbleTip;

# endregion

     #region sword effect

     private float timer = 0f;

     #endregion

}
