/*
 * Applies a swapped material to a custom sprite through its override material and removes it again
 * on release.
 */
using UnityEngine;
 
    public class NUIChangeShaderSprite : NUIChangeShader
    {
        UISpriteCustom _sprite;

        public NUIChangeShaderSprite Init(UISpriteCustom sprite, string materialName)
        {
            return Init(sprite, GetOrCreateMaterial(materialName,sprite.mainTexture));
        }

        public NUIChangeShaderSprite Init(UISpriteCustom sprite, Material material, bool useCache)
        {
            // With useCache false the given material is used as is and is not counted.
            return Init(sprite, !useCache ? material : GetOrCreateMaterial(material, sprite.mainTexture));
        }

        public NUIChangeShaderSprite Init(UISpriteCustom sprite, Material material_)
        {
            _sprite = sprite;
            material = material_;
            
            _sprite.overrideMaterial = material_;

            return this;
        }
        
        /// <summary>
        /// Clears the override before the base release, so the sprite stops referencing the cached
        /// copy before the last release destroys it.
        /// </summary>
        protected override void Release()
        {
            if (_sprite != null)
                _sprite.overrideMaterial = null;

            base.Release();
        }
    }
