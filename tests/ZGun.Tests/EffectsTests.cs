/*
 * Drives the game's visual effects frame by frame and checks their timing and end state: a die
 * that scatters its pieces, floating damage numbers, a reward popup, a dialog box and an emissive
 * flash. Each test wires its objects by hand through Make and then advances game time with Run,
 * which calls EngineLoop.RunFrame with a fixed step. Every expected number therefore follows from
 * frame count times step. The constructor resets the engine loop and clears PlayerPrefs, and xUnit
 * builds a new instance for each test, so no objects or saved values carry over.
 */
using System;
using UnityEngine;
using Xunit;

public class EffectsTests
{
    public EffectsTests() { EngineLoop.Reset(); PlayerPrefs.DeleteAll(); }

    /// <summary>
    /// Reuses a component of type T when the object already has one and adds one only when
    /// GetComponent gives null; Make&lt;Transform&gt; depends on this to hand back the object's own
    /// transform. SetParent with worldPositionStays false keeps the local values, so a null parent
    /// leaves the object at the root.
    /// </summary>
    static T Make<T>(string in_name, Transform in_parent = null) where T : Component {
        GameObject go = new GameObject(in_name);
        go.transform.SetParent(in_parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Fixed-step time: Run(600, 0.02f) is 12 seconds of game time, and Run(3, 0.25f) is 0.75 s.
    /// </summary>
    static void Run(int in_frames, float in_dt) { for (int i = 0; i < in_frames; i++) { EngineLoop.RunFrame(in_dt); } }

    /// <summary>
    /// Puts three pieces under a die at world y 1, each at local (i − 1, 0.5 + 0.2i, 0.3), so they
    /// start at world heights 1.5, 1.7 and 1.9. init and setStoreLocal run only after the pieces
    /// are placed, and the revert checks below expect exactly these local positions back.
    /// </summary>
    static DIE_TO_PARTICLE MakeDie() {
        DIE_TO_PARTICLE die = Make<DIE_TO_PARTICLE>("die");
        die.transform.position = new Vector3(0f, 1f, 0f);
        die.pivot_arr = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            die.pivot_arr[i] = Make<Transform>("piece" + i, die.transform).gameObject;
            die.pivot_arr[i].transform.localPosition = new Vector3(i - 1f, 0.5f + i * 0.2f, 0.3f);
        }
        die.init();
        die.setStoreLocal();
        return die;
    }

    [Fact]
    public void Die_EachScatterLandsAtOriginHeight_CallsBackOnce_AndReverts() {
        DIE_TO_PARTICLE die = MakeDie();
        // The three starts run in turn on the same die, so each must work again after the previous
        // one's DoRevert. Each gets a stay time of 0, and the bomb start also takes 2 as its extra
        // first argument.
        var starts = new Action<DIE_TO_PARTICLE.callbackAniFinish>[] {
            cb => die.setProgressDieJustDrop(0f, cb), cb => die.setProgressDiePower(0f, cb), cb => die.setProgressDieBomb(2f, 0f, cb) };
        foreach (var start in starts) {
            int called = 0;
            start(() => called++);
            // 600 frames of 0.02 s give each scatter 12 s to land and report.
            Run(600, 0.02f);
            Assert.Equal(1, called);
            // Every piece must come to rest at world y 1, the die's own height, from starts
            // between 1.5 and 1.9.
            foreach (GameObject piece in die.pivot_arr) { Assert.Equal(1f, piece.transform.position.y, 4); }
            // Rounded to two places, piece 0's local x must no longer be -1.00, which shows the
            // scatter moved it sideways.
            Assert.NotEqual(-1f, die.pivot_arr[0].transform.localPosition.x, 2);
            Assert.True(die.DoRevert());
            // Compared through ToString, which prints two decimals, so float error under 0.005
            // still passes where comparing the structs would need exact bits.
            Assert.Equal(new Vector3(-1f, 0.5f, 0.3f).ToString(), die.pivot_arr[0].transform.localPosition.ToString());
        }
    }

    [Fact]
    public void Die_StayTimeHoldsTheCallback_EmptyArrayNeverCalls() {
        DIE_TO_PARTICLE die = MakeDie();
        int called = 0;
        // A stay time of 1 s: the callback is expected about 1 s after the pieces land, not at
        // landing.
        die.setProgressDiePower(1f, () => called++);
        // Steps until no piece is above y 1. From here, 40 frames (0.8 s) must pass without the
        // callback and 20 more (1.2 s in total) must bring it, which brackets the 1 s stay.
        while (Array.Exists(die.pivot_arr, p => p.transform.position.y > 1f)) { EngineLoop.RunFrame(0.02f); }
        Run(40, 0.02f);
        Assert.Equal(0, called);
        Run(20, 0.02f);
        Assert.Equal(1, called);

        // With no pieces there is nothing to land, and the callback must not fire; called stays at
        // 1 from the power run.
        die.pivot_arr = new GameObject[0];
        die.setProgressDieJustDrop(0f, () => called++);
        Run(10, 0.02f);
        Assert.Equal(1, called);
    }

    /// <summary>
    /// Damage number timings: grow for 0.25 s, wobble twice over 1 s with amplitude 2, then rise at
    /// speed 2 for 0.5 s.
    /// </summary>
    static DamageEffect MakeDamage() {
        DamageEffect eff = Make<DamageEffect>("dmg");
        eff.enlarge_tick = 0.25f; eff.vib_count = 2; eff.vib_tick = 1f; eff.vib_scale = 2f; eff.up_speed = 2f; eff.up_tick = 0.5f;
        eff.init();
        return eff;
    }

    [Fact]
    public void Damage_GrowsWobblesRisesThenHides() {
        DamageEffect eff = MakeDamage();
        eff.text_line = Make<TextMesh>("text", eff.transform);
        Assert.False(eff.gameObject.activeSelf);
        // The integer overload shows 123 as the text "123", and the number starts from zero scale.
        eff.setAndStart(123, false);
        Assert.Equal("123", eff.text_line.text);
        Assert.Equal(Vector3.zero.ToString(), eff.transform.localScale.ToString());
        // After 0.125 s, half of the 0.25 s grow, the scale is expected at 0.5, so growth toward 1
        // is linear.
        Run(1, 0.125f);
        Assert.Equal(0.5f, eff.transform.localScale.x, 4);
        Run(1, 0.125f);
        Assert.Equal(1f, eff.transform.localScale.y, 4);
        // Half a second into the 1 s wobble, the expected eased phase is s = sin(π/4) ≈ 0.707. The
        // offset is tmp = 2 · sin(2π · 2 · s) · (1 − s), and x and y move by tmp in opposite
        // directions.
        Run(1, 0.5f);
        float s = Mathf.Sin(Mathf.PI / 4f), tmp = 2f * Mathf.Sin(2f * Mathf.PI * 2f * s) * (1f - s);
        Assert.Equal(1f - tmp, eff.transform.localScale.x, 4);
        Assert.Equal(1f + tmp, eff.transform.localScale.y, 4);
        // Of three quarter-second frames, two finish the wobble and the third is 0.25 s of rise at
        // speed 2, so y is 0.5.
        Run(3, 0.25f);
        Assert.Equal(0.5f, eff.transform.localPosition.y, 4);
        // The last 0.25 s completes the 0.5 s rise, after which the effect is expected hidden with
        // its scale back at zero.
        Run(1, 0.25f);
        Assert.False(eff.gameObject.activeSelf);
        Assert.Equal(Vector3.zero.ToString(), eff.transform.localScale.ToString());
    }

    [Fact]
    public void Damage_CriticalDoublesScale_ImageDigitsCentredAndCapped() {
        DamageEffect eff = MakeDamage();
        eff.pivot_img_num = Make<Transform>("pivot", eff.transform);
        eff.img_num_color = Color.black;
        eff.gameObject.layer = 5;
        // Critical doubles the target scale, so the same grow reaches 1 at 0.125 s and 2 at 0.25
        // s.
        eff.setAndStart("12345", true);
        Run(1, 0.125f);
        Assert.Equal(1f, eff.transform.localScale.x, 4);
        Run(1, 0.125f);
        Assert.Equal(2f, eff.transform.localScale.x, 4);
        // Digits are expected as one SpriteRenderer per character, in order and each sprite named
        // after its digit. Each sits on the effect's layer 5 and is tinted with img_num_color,
        // which is black, so red is 0.
        SpriteRenderer[] digits = eff.pivot_img_num.GetComponentsInChildren<SpriteRenderer>();
        Assert.Equal("12345", string.Concat(Array.ConvertAll(digits, d => d.sprite.name)));
        Assert.All(digits, d => { Assert.Equal(5, d.gameObject.layer); Assert.Equal(0f, d.color.r); });
        // Centred row: the first and last digit sit at mirrored x, and the third of five sits at
        // 0.
        Assert.Equal(-digits[0].transform.localPosition.x, digits[4].transform.localPosition.x, 4);
        Assert.Equal(0f, digits[2].transform.localPosition.x, 4);
        // Nine digits leave no digit sprites at all, so the five from the previous call must be
        // cleared as well.
        eff.setAndStart("123456789", false);
        Assert.Empty(eff.pivot_img_num.GetComponentsInChildren<SpriteRenderer>());
    }

    /// <summary>
    /// Popup timings: grow 0.25 s, wobble 0.5 s, wait 1 s, rise 0.5 s at speed 2. EnvInfo is
    /// initialised first, and the background's material carries only _TintColor, the property whose
    /// alpha fades.
    /// </summary>
    DamageEffectEx MakePopup() {
        EnvInfo.Instance.init();
        DamageEffectEx eff = Make<DamageEffectEx>("popup");
        eff.enlarge_tick = 0.25f; eff.vib_tick = 0.5f; eff.wait_tick = 1f; eff.up_tick = 0.5f; eff.up_speed = 2f;
        eff.pivot = Make<Transform>("pivot", eff.transform);
        eff.pivot_icon = Make<Transform>("pivot_icon", eff.pivot);
        eff.title_text = Make<TextMesh>("title", eff.pivot);
        // The MeshRenderer gives the title its bounds. By the engine's text formula, "ABCD" at
        // characterSize 1 and unit scale measures 4 · 0.5 · 1 = 2 wide and 1 tall.
        eff.title_text.gameObject.AddComponent<MeshRenderer>();
        eff.go_pannel = Make<Transform>("pannel", eff.transform).gameObject;
        eff.title_tint = Make<TintedAlphaBlend>("bg", eff.go_pannel.transform);
        eff.title_tint.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material("_TintColor");
        eff.init();
        eff.justSet("icon_coin", 0.5f, "ABCD", 1);
        return eff;
    }

    [Fact]
    public void Popup_SizesBackground_GrowsWaitsWhileTintFades_RisesHidesCallsBackOnce() {
        DamageEffectEx eff = MakePopup();
        // The panel is expected to be 2.8 by 1.1. Half of it, 1.4 wide and 0.55 high, comes back
        // as min x, max x and half height, and the content pivot starts at the left edge, -1.4.
        Assert.Equal(2.8f, eff.go_pannel.transform.localScale.x, 4);
        Assert.Equal(1.1f, eff.go_pannel.transform.localScale.y, 4);
        Assert.Equal(-1.4f, eff.GetMinX(), 4);
        Assert.Equal(1.4f, eff.GetMaxX(), 4);
        Assert.Equal(0.55f, eff.GetHalfHeight(), 4);
        Assert.Equal(-1.4f, eff.pivot.position.x, 4);
        Transform icon = eff.pivot_icon.GetChild(0);
        Assert.Equal("icon_coin", icon.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(5, icon.gameObject.layer);
        Assert.Equal(0.5f, icon.localScale.x, 4);

        int called = 0;
        eff.justStart(self => { Assert.Same(eff, self); called++; });
        // Read through material, which on first use copies the shared material into an instance
        // the renderer keeps and returns on later reads; the fade is checked on that instance.
        Material tint = eff.title_tint.GetComponent<Renderer>().material;
        Assert.Equal(1f, tint.GetColor("_TintColor").a);
        // Alpha falls linearly over the first second, to 0.5 at 0.5 s and 0 at 1 s, while the
        // popup is still not out.
        Run(2, 0.25f);
        Assert.Equal(0.5f, tint.GetColor("_TintColor").a, 4);
        Run(2, 0.25f);
        Assert.False(eff.IsOut());
        Assert.Equal(0f, tint.GetColor("_TintColor").a, 4);
        // At 1.75 s (0.25 + 0.5 + 1 s of grow, wobble and wait) the popup reports IsOut but has
        // not called back yet.
        Run(3, 0.25f);
        Assert.True(eff.IsOut());
        Assert.Equal(0, called);
        // By 2.25 s, after the 0.5 s rise as well, the callback has run once, the popup is hidden
        // and the rise stopped at y 0.5.
        Run(2, 0.25f);
        Assert.Equal(1, called);
        Assert.False(eff.gameObject.activeSelf);
        Assert.Equal(0.5f, eff.transform.localPosition.y, 4);
    }

    [Fact]
    public void Popup_WithoutTint_SetUpCutsTheWaitShort_AndRepeatDoesNotRestartTheRise() {
        DamageEffectEx eff = MakePopup();
        eff.title_tint = null;
        int called = 0;
        eff.justStart(self => called++);
        // Without a tint, the popup is still not out after 0.75 s.
        Run(3, 0.25f);
        Assert.False(eff.IsOut());
        // setUp ends the wait at once, and IsOut turns true in the same call.
        eff.setUp();
        Assert.True(eff.IsOut());
        Run(1, 0.25f);
        // A second setUp mid-rise must not restart it. 0.5 s after the first call, the 0.5 s rise
        // has ended, the callback has run once and the popup is hidden.
        eff.setUp();
        Run(1, 0.25f);
        Assert.Equal(1, called);
        Assert.False(eff.gameObject.activeSelf);
    }

    [Fact]
    public void Dialog_GrowsOverQuarterSecond_ShowsItsOverlayTag_Buttons_Invisible_OrRunsAtOnce() {
        DialogBoxUI dlg = Make<DialogBoxUI>("dlg");
        // OPENNING grows the dialog from zero, and the overlay text tagged DLG_TAG stays hidden
        // until the growth ends.
        dlg.setToType(DialogBoxUI.TYPE.BIRD_LEVEL_UP, DialogBoxUI.ACT.OPENNING, "DLG_TAG");
        Assert.Equal(0f, dlg.transform.localScale.x);
        // At 0.125 s of a 0.25 s opening, the scale is sin(0.5 · π/2) = sin(π/4) ≈ 0.707, an
        // ease-out curve.
        Run(1, 0.125f);
        Assert.Equal(Mathf.Sin(Mathf.PI / 4f), dlg.transform.localScale.x, 4);
        Assert.False(OSLibAdapter.Instance.IsOverlayTextVisible("DLG_TAG"));
        Run(1, 0.125f);
        Assert.Equal(1f, dlg.transform.localScale.y);
        Assert.True(OSLibAdapter.Instance.IsOverlayTextVisible("DLG_TAG"));

        int ok = 0, cancel = 0;
        // cancelBtn before any callback is set must do nothing rather than fail.
        dlg.cancelBtn();
        dlg.callback_ok_btn_func = () => ok++;
        dlg.callback_cancel_btn_func = () => cancel++;
        dlg.okBtn();
        dlg.cancelBtn();
        // Each button invokes its own callback exactly once.
        Assert.Equal((1, 1), (ok, cancel));
        dlg.setInvisible();
        Assert.False(OSLibAdapter.Instance.IsOverlayTextVisible("DLG_TAG"));

        DialogBoxUI run = Make<DialogBoxUI>("run");
        // ACT.RUN skips the opening: its tag shows at once, and one frame later the scale is
        // already 1.
        run.setToType(DialogBoxUI.TYPE.BIRD_LEVEL_UP, DialogBoxUI.ACT.RUN, "RUN_TAG");
        Assert.True(OSLibAdapter.Instance.IsOverlayTextVisible("RUN_TAG"));
        Run(1, 0.125f);
        Assert.Equal(1f, run.transform.localScale.x);
    }

    [Fact]
    public void Flash_KeepsEmissiveRenderers_FadesToBlack_ResetsAtOnce() {
        FlashOutEffect flash = Make<FlashOutEffect>("enemy");
        Renderer glow = Make<MeshRenderer>("body", flash.transform);
        glow.sharedMaterial = new Material("_EmissionColor");
        Make<MeshRenderer>("plain", flash.transform).sharedMaterial = new Material("_Color");
        flash.flash_color = new Color(1f, 0.5f, 0f);
        // setAuto keeps only renderers whose material has _EmissionColor, so the _Color renderer
        // is left out of apply_renderer.
        flash.setAuto();
        Assert.Equal(new[] { glow }, flash.apply_renderer);
        // PlayNow returns true when there is something to flash.
        Assert.True(flash.PlayNow(1f));
        Run(1, 0.5f);
        // Half way through a 1 s flash, the expected factor is sin(π/4) converted with
        // LinearToGammaSpace. It is applied to each channel of flash_color (1, 0.5, 0).
        float mod = Mathf.LinearToGammaSpace(Mathf.Sin(Mathf.PI / 4f));
        Assert.Equal(mod, glow.material.GetColor("_EmissionColor").r, 4);
        Assert.Equal(0.5f * mod, glow.material.GetColor("_EmissionColor").g, 4);
        // After 1.1 s in total the flash has ended: the effect disables itself and the emission is
        // exactly 0.
        Run(1, 0.6f);
        Assert.False(flash.enabled);
        Assert.Equal(0f, glow.material.GetColor("_EmissionColor").r);

        flash.PlayNow(1f);
        Run(1, 0.5f);
        // DoReset during a flash stops it at once and sets the emission straight to black.
        flash.DoReset();
        Assert.False(flash.enabled);
        Assert.Equal(Color.black, glow.material.GetColor("_EmissionColor"));
    }

    [Fact]
    public void Flash_NothingToFlash_PlayNowReturnsFalse() {
        FlashOutEffect flash = Make<FlashOutEffect>("rock");
        Make<MeshRenderer>("plain", flash.transform).sharedMaterial = new Material("_Color");
        flash.setAuto();
        // With no emissive renderer, PlayNow returns false and the effect stays disabled.
        Assert.False(flash.PlayNow(1f));
        Assert.False(flash.enabled);
    }
}
