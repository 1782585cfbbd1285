// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a loader of
// a Spine skeleton or of a wrapped GameObject.
using Spine.Unity;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>Holds a SkeletonAnimation on its own GameObject, placed at the loader's anchor point.</summary>
    public class GLoader3D : GObject
    {
        SkeletonAnimation _spine;
        Vector2 _anchor;
        float _contentWidth, _contentHeight;
        bool _autoSize;

        /// <summary>The skeleton; its transform is moved to the anchor's stage position (y up) when read.</summary>
        public SkeletonAnimation spineAnimation
        {
            get
            {
                if (_spine != null)
                {
                    Vector2 p = LocalToGlobal(_anchor);
                    _spine.transform.position = new Vector3(p.x, -p.y, 0);
                }
                return _spine;
            }
        }

        public GameObject wrapTarget { get; private set; }

        /// <summary>When on, the loader takes the size of its content.</summary>
        public bool autoSize
        {
            set
            {
                _autoSize = value;
                if (value && _spine != null)
                    SetSize(_contentWidth, _contentHeight);
            }
        }

        public void SetSpine(SkeletonDataAsset asset, int width, int height, Vector2 anchor, bool cloneMaterial)
        {
            FreeSpine();
            _spine = new GameObject(name).AddComponent<SkeletonAnimation>();
            _spine.skeletonDataAsset = asset;
            _spine.Initialize(true);
            _anchor = anchor;
            _contentWidth = width;
            _contentHeight = height;
            autoSize = _autoSize;
        }

        public void SetWrapTarget(GameObject target, bool cloneMaterial)
        {
            FreeSpine();
            wrapTarget = target;
        }

        /// <summary>Destroys the skeleton's GameObject.</summary>
        public void FreeSpine()
        {
            if (_spine != null)
                Object.Destroy(_spine.gameObject);
            _spine = null;
        }

        public override void Dispose()
        {
            FreeSpine();
            if (wrapTarget != null)
                Object.Destroy(wrapTarget);
            wrapTarget = null;
            base.Dispose();
        }
    }
}
