/*
 * Adds a chromatic aberration stage that has no passes of its own: Show and Hide flip the global
 * keyword pair, and PatchCompose copies the aberration amount from its settings into the compose
 * material's _ChromaticAberration float.
 */
using UnityEngine;

public class ChromaticAberrationPostEffect : PostEffect
{
    private ChromaticAberrationPostEffect () : base ()
    { /* empty */
    }

    public override void Show ()
    {
        base.Show ();
        Shader.EnableKeyword ("CHROMATIC_ABERRATION_ENABLED");
        Shader.DisableKeyword ("CHROMATIC_ABERRATION_DISABLED");
    }

    public override void Hide ()
    {
        base.Hide ();
        Shader.DisableKeyword ("CHROMATIC_ABERRATION_ENABLED");
        Shader.EnableKeyword ("CHROMATIC_ABERRATION_DISABLED");
    }

    public override void PatchCompose (PostEffectSettings settings, Material composeMaterial)
    {
        ChromaticAberrationPostEffectSettings chromaSettings = settings as ChromaticAberrationPostEffectSettings;
        composeMaterial.SetFloat ("_ChromaticAberration", chromaSettings.aberration);
    }
}
