/*
 * Plays the reveal sequence for the theme after the current one. The coroutine init first clears
 * objects left from an earlier run and takes the first harbour of that theme. It builds that
 * harbour's boat, background and flag and colours them from the harbour's colour theme. It then
 * sets the theme's status to 1 and saves. After that it steps through the lock, flag and highlight
 * animations with timed waits and finally scales in the check button. The built objects are held
 * in private fields so resetPanel can destroy them. onLevelSelection schedules that cleanup and
 * asks ScreenManager to add the next screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnlockPanel : MonoBehaviour {

    public ScreenManager screenManager;
    public WaterReflection waterReflection;
    public SpriteRenderer bg;
    public GameObject boatHolder;
    public GameObject lockClose;
    public GameObject btnCheck;
    public GameObject highlights;
    public Animator lockAnim;

    /// <summary>
    /// Set by init to the theme at index currentThemeID + 1. That index must exist in DataThemes.
    /// </summary>
    private DataTheme dataTheme;

    /// <summary>
    /// These three objects are built by init and destroyed by resetPanel.
    /// </summary>
    private GameObject bgAsset;
    private GameObject boat;
    private GameObject flag;

    /// <summary>
    /// The panel starts hidden until showPanel is called.
    /// </summary>
    public void Start ()
    {
        hidePanel();
    }

    public void resetPanel()
    {
        // Unity's bool conversion also treats already-destroyed objects as false, so each Destroy
        // call is skipped for missing objects.
        if (boat)
            Destroy(boat);
        if (bgAsset)
            Destroy(bgAsset);
        if (flag)
            Destroy(flag);

        btnCheck.SetActive(false);
        highlights.SetActive(false);
    }

    /// <summary>
    /// Must be run through StartCoroutine. Total delay is about 2.15 s plus frame time before the
    /// check button appears, and its scale-in has a further 0.8 s delay.
    /// </summary>
    public IEnumerator init()
    {
        resetPanel();

        lockClose.SetActive(true);
        btnCheck.SetActive(false);
        highlights.SetActive(false);
        lockAnim.Play("defaultLock");
        highlights.SetActive(false);

        dataTheme = screenManager.dataMain.DataThemes[screenManager.currentThemeID + 1];
        // Only the first harbour of the theme is used.
        var currentHarbour = dataTheme.Harbours[0];
        var bgColor = Utils.getColor(currentHarbour.colorTheme, "bgColor");

        // Loaded from assets/Boats/<defaultBoat> and placed at the holder's origin.
        boat = Utils.GetGameObject("Boats/" + currentHarbour.boats.defaultBoat);
        boat.transform.SetParent(boatHolder.transform);
        boat.transform.localPosition = Vector3.zero;
        
        bg.color = bgColor;
        waterReflection.init(bgColor);

        // The background prefab must have a child named "image" with a SpriteRenderer.
        bgAsset = Utils.GetGameObject("Worlds/" + currentHarbour.assets.name + "_result");
        bgAsset.transform.SetParent(transform);

        var bgAssetColor = Utils.getColor(currentHarbour.colorTheme,"bgAssetColor");
        var bgAssetRenderer = bgAsset.transform.Find("image").GetComponent<SpriteRenderer>();
        bgAssetRenderer.color = bgAssetColor;

        // The flag prefab name is the part of colorTheme before the first underscore. For example,
        // "red_dark" would load Flags/red.
        var strArr = currentHarbour.colorTheme.Split('_');
        flag = Utils.GetGameObject("Flags/" + strArr[0]);
        flag.transform.SetParent(transform);
        // The flag sits at the highlights' world position and stays hidden until the pop step.
        flag.transform.position = highlights.transform.position;
        flag.SetActive(false);

        // The status is saved and the selection screen refreshed before any wait. The change
        // therefore persists even if the sequence stops partway.
        dataTheme.status = 1;
        screenManager.SaveData();
        screenManager.updateThemeSelectionScreen();

        yield return new WaitForSeconds(0.2f);

        screenManager.fadeOut();
        yield return new WaitForSeconds(0.8f);

        lockClose.SetActive(false);
        lockAnim.Play("lock_open");
        SoundEffects.playSound("clave");

        yield return new WaitForSeconds(1f);

        SoundEffects.playSound("tusch");
        // The flag grows from half size to full size over 0.3 s.
        flag.transform.localScale = new Vector2(0.5f, 0.5f);
        iTween.ScaleTo(flag, iTween.Hash("x", 1.0f, "y", 1.0f, "easeType", "easeOutBack", "time", 0.3f));
        flag.SetActive(true);

        yield return new WaitForSeconds(0.15f);

        lockAnim.Play("defaultLock");
        // The scale is captured before it is zeroed and restored after the animation message is
        // sent.
        var originScale = highlights.transform.localScale;
        highlights.SetActive(true);
        highlights.transform.localScale = new Vector3(0f, 0f, 0f);

        // WaitForSeconds with a tiny value still lasts at least until the next frame.
        yield return new WaitForSeconds(0.001f);

        var paras = new System.Collections.Generic.List<string>();
        paras.Add("wiggle flag");
        paras.Add("true");
        // The message carries the animation name and a "true" flag. DontRequireReceiver means no
        // error is raised if no playAnimationParam method exists.
        highlights.GetComponent("Higlights").SendMessage("playAnimationParam", paras, SendMessageOptions.DontRequireReceiver);
        highlights.transform.localScale = originScale;

        // The button starts at near-zero scale and grows to 1 after a 0.8 s delay.
        btnCheck.transform.localScale = new Vector3(0.001f, 0.001f, 0f);
        btnCheck.SetActive(true);
        iTween.ScaleTo(btnCheck, iTween.Hash("x", 1, "y", 1, "z", 1, "easeType", "easeOutQuad", "speed", 6, "delay", 0.8f));
    }

    public void resetLockAnim()
    {
        highlights.SetActive(false);
    }

    public void hidePanel()
    {
        gameObject.SetActive(false);
    }

    public void showPanel()
    {
        gameObject.SetActive(true);
    }

    public void onLevelSelection()
    {
        // resetPanel runs by name 0.5 s later, after AddScreen has already been called.
        Invoke("resetPanel", 0.5f);
        screenManager.AddScreen("RepeatGameEnd", screenManager.CurrentLevel, false);
    }

}
