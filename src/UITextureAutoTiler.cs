/*
 * Keeps a UI texture sized inside a background widget and sets its shader's _Scale so the image
 * repeats instead of stretching.
 */
using UnityEngine;
 
    public class UITextureAutoTiler : MonoBehaviour
    {
        public UIWidget back = null;
        
        [CompactAttribute]
        public Vector2 margin = new Vector2(8f, 8f);
        
        [CompactAttribute]
        public Vector3 shift = new Vector3(0f, 0, -5f);

        UITexture _texture;
        Material _material;

        void Awake()
        {
            _texture = GetComponent<UITexture>();
        }

        void Start()
        {
            // Works on a private material copy, destroyed in OnDestroy, so setting _Scale does not
            // change other users of the source material.
            _texture.material = _material = new Material(_texture.material);
            Update();
        }

        void OnDestroy()
        {
            Destroy(_material);
        }

        void Update()
        {
            if (back != null)
            {
                // Insets by margin on each side, e.g. a back 216 wide with margin 8 gives 200.
                UIUtil.SetSize(_texture, UIUtil.GetWidth(back) - margin.x*2f, UIUtil.GetHeight(back) - margin.y*2f);
                Util.SetLocal(_texture.cachedTransform, back.cachedTransform.localPosition.x + shift.x, back.cachedTransform.localPosition.y + shift.y, shift.z);
            }
			
			// Scale is widget size over texture pixels; e.g. a 200 by 64 widget with a 64 by 64
			// texture gives 3.125 by 1.
			_texture.material.SetVector("_Scale", new Vector4(UIUtil.GetWidth(_texture) / _texture.mainTexture.width, UIUtil.GetHeight(_texture) / _texture.mainTexture.height, 0f, 0f));
        }
    }
