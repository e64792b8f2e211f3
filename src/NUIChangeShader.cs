/*
 * Swaps the material of a UI sprite, label or texture widget for a replacement and puts it back
 * later. Each Apply overload adds a widget-specific subclass to the widget's GameObject and hands
 * it a material that was loaded by name, copied from a source material, or built from a shader.
 * Copies made from a name or a source material are shared through a static cache keyed on the
 * source material and the widget's texture, with a reference count per entry. Revert, or
 * destroying the component, releases that cache reference once. Awake reverts any other swap
 * already on the same GameObject, so an earlier swap is undone before the new one takes effect.
 */
using System.Collections.Generic;
using UnityEngine;
 
    public abstract class NUIChangeShader : MonoBehaviour
    {
        // Material <- Texture <- MaterialName
        private static Dictionary<KeyValuePair<Material, Texture>, MaterialRefCount> _materials = new Dictionary<KeyValuePair<Material, Texture>, MaterialRefCount>();

        /// <summary>
        /// Pairs a cached copy with the number of live swaps using it; the constructor starts at 1
        /// for the swap that created the entry.
        /// </summary>
        public class MaterialRefCount
        {
            public Material material;
            public int refs;
            public MaterialRefCount(Material mat) {material = mat; refs = 1;}
        }

        public static NUIChangeShader Apply(UISpriteCustom sprite, string materialName)
        {
            return sprite.gameObject.AddComponent<NUIChangeShaderSprite>().Init(sprite, materialName);
        }

        /// <summary>
        /// The source-material overloads pass useCache true, so the widget gets a shared cached
        /// copy rather than the given material itself.
        /// </summary>
        public static NUIChangeShader Apply(UISpriteCustom sprite, Material sourceMaterial)
        {
			return sprite.gameObject.AddComponent<NUIChangeShaderSprite>().Init(sprite, sourceMaterial, true);
        }

        /// <summary>
        /// The shader overloads bypass the cache: the new material goes straight to the widget
        /// through the two-argument Init, and no cache key is recorded.
        /// </summary>
        public static NUIChangeShader Apply(UISpriteCustom sprite, Shader shader)
        {
            return sprite.gameObject.AddComponent<NUIChangeShaderSprite>().Init(sprite, sprite.material.NewMaterial(shader));
        }

        public static NUIChangeShader Apply(UILabelCustom label, string materialName)
        {
            return label.gameObject.AddComponent<NUIChangeShaderLabel>().Init(label, materialName);
        }

        public static NUIChangeShader Apply(UILabelCustom label, Material sourceMaterial)
        {
            return label.gameObject.AddComponent<NUIChangeShaderLabel>().Init(label, sourceMaterial, true);
        }

        public static NUIChangeShader Apply(UILabelCustom label, Shader shader)
        {
            return label.gameObject.AddComponent<NUIChangeShaderLabel>().Init(label, label.material.NewMaterial(shader));
        }

        public static NUIChangeShader Apply(UITexture uiTexture, string materialName)
        {
            return uiTexture.gameObject.AddComponent<NUIChangeShaderTexture>().Init(uiTexture, materialName);
        }

        public static NUIChangeShader Apply(UITexture uiTexture, Material sourceMaterial)
        {
            return uiTexture.gameObject.AddComponent<NUIChangeShaderTexture>().Init(uiTexture, sourceMaterial, true);
        }

        public static NUIChangeShader Apply(UITexture uiTexture, Shader shader)
        {
            return uiTexture.gameObject.AddComponent<NUIChangeShaderTexture>().Init(uiTexture, uiTexture.material.NewMaterial(shader));
        }

        /// <summary>
        /// Dispatches on runtime type in the order sprite, label, texture. Any other widget gets no
        /// component and null, so callers must check the result.
        /// </summary>
        public static NUIChangeShader Apply(UIWidget widget, string materialName)
        {
            if(widget is UISpriteCustom)
                return Apply(widget as UISpriteCustom, materialName);
            if(widget is UILabelCustom)
                return Apply(widget as UILabelCustom, materialName);
            if(widget is UITexture)
                return Apply(widget as UITexture, materialName);

            return null;
        }

        public static NUIChangeShader Apply(UIWidget widget, Material sourceMaterial)
        {
            if(widget is UISpriteCustom)
                return Apply(widget as UISpriteCustom, sourceMaterial);
            if(widget is UILabelCustom)
                return Apply(widget as UILabelCustom, sourceMaterial);
            if(widget is UITexture)
                return Apply(widget as UITexture, sourceMaterial);

            return null;
        }

        public static NUIChangeShader Apply(UIWidget widget, Shader shader)
        {
            if(widget is UISpriteCustom)
                return Apply(widget as UISpriteCustom, shader);
            if(widget is UILabelCustom)
                return Apply(widget as UILabelCustom, shader);
            if(widget is UITexture)
                return Apply(widget as UITexture, shader);

            return null;
        }

        /// <summary>
        /// AddComponent runs Awake on an active GameObject before Init is called, so every earlier
        /// swap on this object is reverted, and its material released, before the new material is
        /// set.
        /// </summary>
        void Awake()
        {
            var components = gameObject.GetComponents<NUIChangeShader>();
            foreach(var component in components)
            {
                if(component == this)
                    continue;
                
                component.Revert();
            }
        }

        /// <summary>
        /// The material the widget now draws with. Callers may set shader properties on it, which
        /// also changes every widget sharing the same cached copy.
        /// </summary>
        public Material material;

        string _materialName;
        Texture _texture;

        protected Material GetOrCreateMaterial(string materialName, Texture texture)
        {
            // Loads the source by Resources path. The cache then keys on the loaded asset, so
            // repeated loads of the same name share one copy.
            return GetOrCreateMaterial(Resources.Load(materialName) as Material, texture);
        }

        KeyValuePair<Material, Texture>? _materialKey;

        /// <summary>
        /// Records the key for Release, then either raises an existing entry's count or clones the
        /// source, sets the texture as its main texture and adds it with count 1.
        /// </summary>
        protected Material GetOrCreateMaterial(Material sourceMaterial, Texture texture)
        {
            _materialKey = new KeyValuePair<Material, Texture>(sourceMaterial, texture);

            MaterialRefCount info; 
            _materials.TryGetValue(_materialKey.Value, out info);

            Material mat;

            if (info != null)
            {
                info.refs++;
                mat = info.material;
            }
            else
            {
                mat = new Material(sourceMaterial);
                mat.mainTexture = texture;

                _materials.Add(_materialKey.Value, new MaterialRefCount(mat));
            }

            return mat;
        }

        /// <summary>
        /// Guards against a second release, since Revert releases and then Destroy leads to
        /// OnDestroy.
        /// </summary>
        bool _released;

        /// <summary>
        /// Only cached materials are counted down; a material set without the cache has no key and
        /// is left alone. Clearing material afterwards keeps the component from handing out a copy
        /// that may have been destroyed.
        /// </summary>
        protected virtual void Release()
        {
            if (_materialKey.HasValue)
            {
                MaterialRefCount material;
                _materials.TryGetValue(_materialKey.Value, out material);

                material.refs--;
                if (material.refs <= 0)
                {
                    // The entry is dropped from the cache, and its copy destroyed, once no swap uses
                    // it.
                    _materials.Remove(_materialKey.Value);
                    Destroy(material.material);
                }
            }
            
            material = null;
            _released = true;
        }
        
        void OnDestroy()
        {
            if(!_released)
                Release();
        }
        
        public void Revert()
        {
            if(!_released)
                Release();
                

            // Unity's Destroy takes effect later in the frame, so the component lingers briefly,
            // but its material is already released.
            Destroy(this);
        }
    }
