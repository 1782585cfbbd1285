/*
 * Manages Spine characters shown through FairyGUI GLoader3D. It caches skeleton assets and pools
 * loader clones by asset name. It swaps weapon attachments on a hero's skin using PNG textures in
 * persistentDataPath, and shows or hides weapon slots for each animation. It also snapshots a
 * component into a texture that can be saved as such a PNG. Init must run first, because every
 * cache dictionary is created there. Textures, materials and saved files share one key: the
 * texture name, which is a weapon id or a snapshot name.
 */
using FairyGUI;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ZeroFramework
{
    public class SpineManager : Singleton<SpineManager>
    {
        /// <summary>
        /// 本地换装材质缓存
        /// </summary>
        private Dictionary<string, Material> cacheMaterial;
        /// <summary>
        /// Skeleton assets loaded from Resources, keyed by the name passed to LoadSpineLoader.
        /// </summary>
        private Dictionary<string, SkeletonDataAsset> spineAssets;
        /// <summary>
        /// Idle loaders, keyed by loader name, which LoadSpineLoader sets to the asset name.
        /// </summary>
        private Dictionary<string, Queue<GLoader3D>> cacheSpineClone;
        /// <summary>
        /// Hero id to the weapon id last applied by ChangeWeapon, so the same weapon is not
        /// re-skinned twice.
        /// </summary>
        private Dictionary<int, string> heroCurWeapon;//优化拿缓存对象
        /// <summary>
        /// Hero id to the bow-rod texture id applied for bow heroes.
        /// </summary>
        private Dictionary<int, string> heroCurBowRod;
        /// <summary>
        /// 缓存旧的皮肤
        /// </summary>
        private Dictionary<string, RegionAttachment> cacheOldSpineAttach;
        private Dictionary<string, RegionAttachment> cacheOldBowSpineAttach;

        /// <summary>
        /// The component in painting mode between SaveToTexture and GetTexture; one field means
        /// only one snapshot can be pending.
        /// </summary>
        private DisplayObject displayObject;
        private Action<Texture2D, string> saveBack;
        private bool saveCur;//是否本地保存

        /// <summary>
        /// Textures read by GetPng or captured by GetTexture, keyed by texture name.
        /// </summary>
        private Dictionary<string, Texture2D> cacheTexture;
        public override void Init()
        {
            base.Init();
            cacheTexture = new Dictionary<string, Texture2D>();
            cacheMaterial = new Dictionary<string, Material>();
            spineAssets = new Dictionary<string, SkeletonDataAsset>();
            cacheSpineClone = new Dictionary<string, Queue<GLoader3D>>();
            heroCurWeapon = new Dictionary<int, string>();
            heroCurBowRod = new Dictionary<int, string>();
        }

        public GLoader3D LoadSpineLoader(string name,bool unLoad = false)
        {
            SkeletonDataAsset spineAsset;
            Queue<GLoader3D> loaders;
            // A pooled loader is reused after its rotation, scale and touchable state are reset,
            // since a previous user may have changed them.
            if (cacheSpineClone.TryGetValue(name,out loaders)&& loaders.Count>0)
            {
                GLoader3D spine = loaders.Dequeue();
                spine.rotation = 0f;
                spine.SetScale(1f, 1f);
                spine.touchable = false;
                return spine;
            }
            else
            {
                if (!spineAssets.TryGetValue(name, out spineAsset))
                {
                    // Loads from Resources under "Spine/"; the asset is cached so later clones
                    // skip the load.
                    spineAsset = Resources.Load<SkeletonDataAsset>("Spine/" + name);
                    spineAssets.Add(name, spineAsset);
                }
            }
            
            // The loader's name is the asset name, which lets RecoverSpine and
            // UnLoadSpineDataAsset find its pool.
            var newLoader = new GLoader3D();
            newLoader.name = name;
            newLoader.SetSize(1f, 1f);
            var skeletonData = spineAsset.GetSkeletonData(true);
            // The bottom-centre pivot matches the anchor passed below, which is half the skeleton
            // width and its full height. A 200x300 skeleton gets anchor (100, 300).
            newLoader.SetPivot(0.5f, 1, true, true);

            newLoader.SetSpine(GameObject.Instantiate(spineAsset),
                (int)skeletonData.Width,
                (int)skeletonData.Height,
                new Vector2(skeletonData.Width * 0.5f, skeletonData.Height),
                false);

            newLoader.autoSize = true; //出现铺满效果
            newLoader.touchable = false;
            newLoader.spineAnimation.clearStateOnDisable = true;
            return newLoader;
        }
        /// <summary>
        /// 回收spine
        /// </summary>
        /// <param name="skLoader"></param>
        public void RecoverSpine(GLoader3D skLoader) {
            if (skLoader == null) return;
            skLoader.RemoveFromParent();
            skLoader.spineAnimation.skeleton.SetToSetupPose();
            Queue<GLoader3D> loaders;
            if (cacheSpineClone.TryGetValue(skLoader.name, out loaders))
            {
                loaders.Enqueue(skLoader);
            }
            else
            {
                loaders = new Queue<GLoader3D>();
                loaders.Enqueue(skLoader);
                cacheSpineClone.Add(skLoader.name, loaders);
            }
        }

        /// <summary>
        /// Unloads only the skeleton asset; pooled loaders of that name stay in cacheSpineClone.
        /// </summary>
        public void UnLoadSk(string name) {
            SkeletonDataAsset spineAsset;
            if (spineAssets.TryGetValue(name, out spineAsset))
            {
                Resources.UnloadAsset(spineAsset);
                spineAssets.Remove(name);
            }
        }

        public void UnLoadSpineDataAsset(string name)
        {
            SkeletonDataAsset spineAsset;
            if (spineAssets.TryGetValue(name, out spineAsset))
            {
                // Only the first atlas asset is checked and unloaded, as its texture, then its
                // material, then the atlas itself.
                if (spineAsset.atlasAssets[0] != null
                    && spineAsset.atlasAssets[0].PrimaryMaterial!=null
                    &&spineAsset.atlasAssets[0].PrimaryMaterial.mainTexture)
                {
                    Resources.UnloadAsset(spineAsset.atlasAssets[0].PrimaryMaterial.mainTexture);
                    Resources.UnloadAsset(spineAsset.atlasAssets[0].PrimaryMaterial);
                    Resources.UnloadAsset(spineAsset.atlasAssets[0]);
                }
                Resources.UnloadAsset(spineAsset);
                spineAssets.Remove(name);
            }
            Queue<GLoader3D> loaders;
            if (cacheSpineClone.TryGetValue(name,out loaders))
            {
                // Every idle loader of this name is freed and disposed, so the pool for it starts
                // empty.
                foreach (var item in loaders)
                {
                    item.FreeSpine();
                    item.Dispose();
                }
                cacheSpineClone.Remove(name);
            }
        }

        /// <summary>
        /// Because RecoverSpine queues the loader just before UnLoadSpineDataAsset runs, this
        /// loader is disposed together with the other pooled loaders of its name.
        /// </summary>
        public void DestoryLoader(GLoader3D loader) {
            if (loader == null) return;
            RecoverSpine(loader);
            UnLoadSpineDataAsset(loader.name);
        }

        #region 内置换装
        /// <summary>
        /// 清除旧材质数据:旧材质，旧皮肤
        /// </summary>
        /// <param name="name"></param>
        public void DelateMaterial(string name=null) {
            // A null, empty or unknown name does nothing. Keys are texture names, so passing a
            // weapon id destroys the material made for that weapon's texture.
            if (!string.IsNullOrEmpty(name) && cacheMaterial.ContainsKey(name))
            {
                GameObject.Destroy(cacheMaterial[name]);
                cacheMaterial.Remove(name);
            }
        }
        /// <summary>
        /// 删除内置武器缓存
        /// </summary>
        /// <param name="heroId"></param>
        public void DelateCurShowWeapon(int heroId) {
            // After this, the next ChangeWeapon for the hero reapplies textures even for the same
            // weapon id.
            if (heroCurWeapon.ContainsKey(heroId))
            {
                heroCurWeapon.Remove(heroId);
            }
            if (heroCurBowRod.ContainsKey(heroId))
            {
                heroCurBowRod.Remove(heroId);
            }
        }

        /// <summary>
        /// 播放spine动画
        /// </summary>
        /// <param name="gLoader3D"></param>
        /// <param name="skinName"></param>
        public void SetSpine(GLoader3D gLoader3D, string skinName) {
            // Only switches the skeleton's skin; no animation is started here.
            gLoader3D.spineAnimation.skeleton.SetSkin(skinName);
        }

        public Spine.TrackEntry PlayAnimation(Spine.Unity.SkeletonAnimation animation, string aniName, WeaponType weaponType, bool loop = true,bool showWeapon=true)
        {
            Spine.AnimationState state = animation.state;
            Skeleton sk = animation.skeleton;
            // With weapons hidden or on "idle1", all five weapon slots are emptied whatever the
            // weapon type.
            if (!showWeapon|| "idle1" == aniName)
            {
                sk.SetAttachment("wuqi03", null);
                sk.SetAttachment("wuqi02", null);
                sk.SetAttachment("wuqi1", null);
                sk.SetAttachment("wuqi01", null);
                sk.SetAttachment("wuqi0", null);
            }
            else {
                if (weaponType == WeaponType.Bow)
                {
                    Spine.TrackEntry trackEntry = animation.state.GetCurrent(0);
                    // Tracks are cleared for a bow unless track 0 is playing "taopao".
                    if (trackEntry != null && trackEntry.Animation.Name != "taopao")
                    {
                        state.ClearTracks();
                    }
                    // Each slot's attachment shares the slot's name. "attack", for example, shows
                    // wuqi03 and wuqi0 and empties the rest; unlisted animations keep the current
                    // attachments.
                    switch (aniName)
                    {
                        case "move":
                        case "idle2":
                        case "daiji":
                        case "hit":
                        case "zhengjing":
                            sk.SetAttachment("wuqi01", null);
                            sk.SetAttachment("wuqi02", null);
                            sk.SetAttachment("wuqi03", null);
                            sk.SetAttachment("wuqi1", "wuqi1");
                            sk.SetAttachment("wuqi0", "wuqi0");
                            break;

                        case "attack":
                            sk.SetAttachment("wuqi1", null);
                            sk.SetAttachment("wuqi01", null);
                            sk.SetAttachment("wuqi02", null);
                            sk.SetAttachment("wuqi03", "wuqi03");
                            sk.SetAttachment("wuqi0", "wuqi0");
                            break;

                        case "huanhu":
                            sk.SetAttachment("wuqi1", null);
                            sk.SetAttachment("wuqi01", null);
                            sk.SetAttachment("wuqi02", null);
                            sk.SetAttachment("wuqi03", null);
                            sk.SetAttachment("wuqi0", "wuqi0");
                            break;

                        case "taopao":
                            sk.SetAttachment("wuqi1", null);
                            sk.SetAttachment("wuqi0", null);
                            sk.SetAttachment("wuqi03", null);
                            sk.SetAttachment("wuqi01", "wuqi01");
                            sk.SetAttachment("wuqi02", "wuqi02");
                            break;

                        default:
                            break;
                    }

                }
                else
                {
                    // Non-bow weapons use only wuqi0, which is hidden just for "taopao".
                    switch (aniName)
                    {

                        case "taopao":
                            sk.SetAttachment("wuqi0", null);
                            break;

                        default:
                            sk.SetAttachment("wuqi0", "wuqi0");
                            break;
                    }
                }
            }

            
            // The new animation always goes on track 0, and its TrackEntry is returned for
            // chaining or callbacks.
            return state.SetAnimation(0, aniName, loop);
        }

        /// <summary>
        /// 换装
        /// </summary>
        /// <param name="gLoader3D"></param>
        /// <param name="weaponIndex">武器Index</param>
        /// <param name="hsvColor">色相Index</param>
        /// <param name="heroConf">英雄模板配置</param>
        /// <param name="slotName">spine插槽名</param>
        public void ChangeWeapon(GLoader3D gLoader3D, WeaponInfo weaponInfo, HeroConf heroConf,string slotName="wuqi0")
        {

            string  curWeaponId;
            // The same weapon id already applied returns at once. Otherwise the old weapon's
            // material is destroyed and the new id recorded before any texture is loaded.
            if (heroCurWeapon.TryGetValue(heroConf.id,out curWeaponId))
            {
                if (curWeaponId==weaponInfo.id)
                {
                    return;
                }
                else {
                    DelateMaterial(curWeaponId);
                    heroCurWeapon[heroConf.id] = weaponInfo.id;
                    // The hero config's type decides whether a bow rod is tracked, while the
                    // weapon config's type below decides which slots are re-skinned.
                    if (heroConf.type == WeaponType.Bow)
                    {
                        string curBowRod;
                        if (heroCurBowRod.TryGetValue(heroConf.id, out curBowRod))
                        {
                            DelateMaterial(curBowRod);
                            heroCurBowRod[heroConf.id] = weaponInfo.bowRod;
                        }
                        else
                        {
                            heroCurBowRod.Add(heroConf.id, weaponInfo.bowRod);
                        }
                    }
                }
            }
            else {
                heroCurWeapon.Add(heroConf.id, weaponInfo.id);
                if (heroConf.type == WeaponType.Bow)
                {
                    heroCurBowRod.Add(heroConf.id, weaponInfo.bowRod);
                }
            }
            // A missing PNG leaves the skin unchanged.
            Texture2D texture = GetPng(weaponInfo.id);
            if (texture == null)
            {
                return;
            }
            else {
                WeaponsConf weaponsConf = WeaponsConfMgr.Instance.GetModel(weaponInfo.templateId);
                // A bow puts its weapon texture on wuqi0 and wuqi01 and its rod texture on wuqi03,
                // wuqi02 and wuqi1; other weapons use wuqi0 and wuqi01 only.
                if (weaponsConf.type == WeaponType.Bow)
                {
                    ChangeSpineSkin(gLoader3D, texture, weaponsConf.type, heroConf.skin, "wuqi0");
                    ChangeSpineSkin(gLoader3D, texture, weaponsConf.type, heroConf.skin, "wuqi01");
                    texture = GetPng(weaponInfo.bowRod);

                    if (texture == null)
                    {
                        return;
                    }
                    ChangeSpineSkin(gLoader3D, texture, weaponsConf.type, heroConf.skin, "wuqi03");
                    ChangeSpineSkin(gLoader3D, texture, weaponsConf.type, heroConf.skin, "wuqi02");
                    ChangeSpineSkin(gLoader3D, texture, weaponsConf.type, heroConf.skin, "wuqi1");
                }
                else {
                    ChangeSpineSkin(gLoader3D, texture, weaponsConf.type, heroConf.skin, "wuqi0");
                    ChangeSpineSkin(gLoader3D, texture, weaponsConf.type, heroConf.skin, "wuqi01");
                }
            }

        }

        /// <summary>
        /// Replaces the region attachment that a skin holds for a slot with one drawing the whole
        /// given texture. A missing attachment, or one that is not a RegionAttachment, leaves the
        /// skin unchanged.
        /// </summary>
        private void ChangeSpineSkin(GLoader3D gLoader3D, Texture2D texture,WeaponType weaponType, string skinName,string slotName="wuqi0")
        {
            if (texture == null) return;
            //根据皮肤名称获取绑定点，绑定点在模型创建模型的时已生成
            var data = gLoader3D.spineAnimation.SkeletonDataAsset.GetSkeletonData(true);
            SlotData slot = data.FindSlot(slotName);

            //生成皮肤
            var skin = data.FindSkin(skinName);
            //原先的旧的皮肤
            var attach = skin.GetAttachment(slot.Index, slot.Name) as RegionAttachment;
            if (attach == null) return;
            //替换渲染文件路径
            attach.RendererObject = CreateRegion(texture);
            attach.SetUVs(0, 1, 1, 0, false); // 如果unity图片旋转的话，这里需要更改
            attach.RegionHeight = attach.RegionOriginalHeight;
            attach.RegionWidth = attach.RegionOriginalWidth;
            attach.RegionOffsetX = 0;
            attach.RegionOffsetY = 0;
            // Swords are mirrored horizontally through a negative X scale.
            if (weaponType == WeaponType.Sword)
            {
                attach.ScaleX = -1;
            }
            // Recomputes the vertex offsets from the region size, scale and zeroed offsets set
            // above.
            attach.UpdateOffset();
            
            Material material;
            // One Sprites/Default material per texture name is reused; DelateMaterial and
            // DelatePng destroy it with the same key.
            if (!cacheMaterial.TryGetValue(texture.name, out material))
            {
                material = new Material(Shader.Find("Sprites/Default"));
                material.name = texture.name;
                cacheMaterial.Add(texture.name, material);
            }
            material.mainTexture = texture;
            (attach.RendererObject as AtlasRegion).page.rendererObject = material;

            // Writing the attachment back to the skin makes the new texture visible.
            skin.SetAttachment(slot.Index, slot.Name, attach);
        }

        /// <summary>
        /// Builds an atlas region and a single page the size of the texture, clamped at the edges,
        /// so one texture acts as a one-region atlas.
        /// </summary>
        private AtlasRegion CreateRegion(Texture2D texture)
        {
            AtlasRegion region = new AtlasRegion();
            region.width = texture.width;
            region.height = texture.height;
            region.originalWidth = texture.width;
            region.originalHeight = texture.height;
            region.rotate = true;
            region.page = new AtlasPage();
            region.page.name = texture.name;
            region.page.width = texture.width;
            region.page.height = texture.height;
            region.page.uWrap =  TextureWrap.ClampToEdge;
            region.page.vWrap = TextureWrap.ClampToEdge;
            return region;
        }

        /// <summary>
        /// 获取本地图片
        /// </summary>
        /// <param name="name">骊珠Id</param>
        /// <returns></returns>
        public Texture2D GetPng(string name)
        {
            // Returns null for a null or empty name or a missing file; otherwise the texture is
            // loaded once and cached.
            if (string.IsNullOrEmpty(name)) return null;
            if (cacheTexture.ContainsKey(name))
            {
                return cacheTexture[name];
            }
            // A name "abc" maps to "abc.png" directly under persistentDataPath, the same path
            // SaveTexture writes.
            string fileName = Application.persistentDataPath + "/" + name + ".png";
            if (!File.Exists(fileName)) return null;
            FileStream fStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            int byteLength = (int)fStream.Length;
            byte[] imgByte = new byte[byteLength]; //创建一个Byte类型的数组，数组大小为图片的大小
            fStream.Read(imgByte, 0, byteLength); //将图片读取到创建的数组中
            fStream.Close();
            fStream.Dispose();
            // LoadImage resizes this 1x1 texture to the decoded PNG's size.
            Texture2D texture = new Texture2D(1, 1);
            // Naming the texture with the file name gives ChangeSpineSkin its material cache key.
            texture.name = name;
            texture.LoadImage(imgByte);
            texture.Apply();
            cacheTexture.Add(name, texture);
            return texture;
        }
        /// <summary>
        /// 删除本地图片，清除缓存
        /// </summary>
        /// <param name="name"></param>
        public void DelatePng(string name)
        {
            string fileName = Application.persistentDataPath + "/" + name + ".png";
            // When no file exists, the method returns before touching the texture or material
            // caches.
            if (!File.Exists(fileName))
                return;
            File.Delete(fileName);
            if (cacheTexture.ContainsKey(name))
            {
                GameObject.Destroy(cacheTexture[name]);
                cacheTexture.Remove(name);
            }
            DelateMaterial(name);
        }
        /// <summary>
        /// 快照
        /// </summary>
        /// <param name="com"></param>
        /// <param name="callBack"></param>
        public void SaveToTexture(GComponent com, Action<Texture2D, string> callBack,bool save=true)
        {
            saveCur = save;
            displayObject = com.displayObject;
            displayObject.EnterPaintingMode(1024, null);
            displayObject.onPaint += GetTexture;
            saveBack = callBack;
        }

        private void GetTexture()
        {
            Texture2D outputTexture;
            DateTime date = DateTime.Now;
            // Date parts are joined without zero padding, so month 1 day 12 and month 11 day 2
            // both give "112". Captures in the same second share a name; the cache then keeps the
            // first texture while the callback receives the new one.
            string name = StringBuilderClass.AppendFormat("{0}{1}{2}{3}{4}{5}",date.Year,date.Month, date.Day, date.Hour, date.Minute, date.Second);
            displayObject.paintingGraphics.texture.nativeTexture.name = name;
            RenderTexture output = (RenderTexture)displayObject.paintingGraphics.texture.nativeTexture;
            outputTexture = new Texture2D(output.width, output.height, TextureFormat.RGBA32, false, true);
            // The active render texture is swapped so ReadPixels reads the painted output, then
            // restored for other rendering.
            RenderTexture currentActiveRT = RenderTexture.active;
            RenderTexture.active = output;
            outputTexture.ReadPixels(new Rect(0, 0, output.width, output.height), 0, 0, false);
            outputTexture.Apply();

            RenderTexture.active = currentActiveRT;
            outputTexture.name = name;
            if (saveCur)
            {
                SaveTexture(outputTexture, name);
            }
            if (!cacheTexture.ContainsKey(name))
            {
                cacheTexture.Add(name, outputTexture);
            }
            // Painting mode is left with the same value it was entered with, and the handler is
            // removed so later paints do not capture again.
            displayObject.LeavePaintingMode(1024);
            displayObject.onPaint -= GetTexture;
            displayObject = null;
            if (saveBack != null)
            {
                saveBack(outputTexture, name);
            }
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        /// <param name="output"></param>
        public void SaveTexture(Texture2D output,string name)
        {
            // FileMode.Create overwrites any earlier file of the same name; a null texture or
            // empty name writes nothing.
            if (output==null || string.IsNullOrEmpty(name)) return;
            /**图片保存 */
            string dataPath = Application.persistentDataPath;
            byte[] bytes = output.EncodeToPNG();
            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }
            FileStream file = File.Open(dataPath + "/" + name + ".png", FileMode.Create);
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write(bytes);
            file.Close();
        }

        #endregion
    }
}
