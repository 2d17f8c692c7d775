/*
 * Builds each scene's objects in code and drives the game's input on them. Start registers Build
 * as the scene builder, so every Application.LoadLevel, after dropping the objects not kept, calls
 * Build with the level name. Build makes the GameManager template, Loader and Fade first, then one
 * of three things: Menu01's buttons, Menu02's panels and ten track buttons, or, for any other
 * name, a track. Each button's onClick is bound to a method of the scene script made just before
 * it. Click, Shoot and Hit find their targets by name with GameObject.Find, so with duplicate
 * names the first live object wins.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine's part that its scene files would do: builds each scene's objects, wired as the
// scripts expect, and passes the player's clicks and the ball's collisions.
public static class Scenes
{
    // Loads Menu01 through its Loader.
    public static void Start()
    {
        // Set before the load, since LoadLevel calls it to make the objects.
        SceneManager.buildScene = Build;
        Application.LoadLevel("Menu01");
    }

    static GameObject Make(string name, Transform parent, string tag = null)
    {
        GameObject o = new GameObject(name);
        o.tag = tag;
        if (parent != null)
        {
            o.transform.parent = parent;
        }
        return o;
    }

    static GameObject MakeButton(string name, Transform parent, Action onClick)
    {
        GameObject o = Make(name, parent);
        o.AddComponent<Button>().onClick = onClick;
        return o;
    }

    /// <summary>
    /// Switches off all three, so a hidden group neither takes a click as an overlay nor lets a
    /// click reach the button it sits on.
    /// </summary>
    static void Hide(CanvasGroup cg)
    {
        cg.alpha = 0f;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }

    // A panel hidden until its Animator plays an In state.
    static GameObject Panel(string name, Transform parent)
    {
        GameObject o = Make(name, parent);
        o.AddComponent<Animator>();
        Hide(o.AddComponent<CanvasGroup>());
        return o;
    }

    static void Build(string scene)
    {
        // The GameManager prefab is an asset, not a live object: only Loader's copy runs.
        GameObject prefab = Make("GameManager", null);
        prefab.AddComponent<GameManager>();
        // Out of the live list it is not woken by LoadLevel, updated by Frame or found by name,
        // yet it keeps its GameManager component for a copy to be made from.
        Engine.live.Remove(prefab);
        Make("Loader", null).AddComponent<Loader>().gameManager = prefab;
        // Tagged Fade because the scene scripts find it with FindGameObjectWithTag in their Awake.
        GameObject fade = Make("Fade", null, "Fade");
        fade.AddComponent<Animator>();
        fade.AddComponent<FadeCS>();
        if (scene == "Menu01")
        {
            Scene01Manager sm = Make("SceneManager", null, "SceneManager").AddComponent<Scene01Manager>();
            sm.buttonSuccess = MakeButton("ButtonSuccess", null, sm.showSuccess).GetComponent<Button>();
            MakeButton("ButtonPlay", null, sm.gotoScene02);
        }
        else if (scene == "Menu02")
        {
            Menu02();
        }
        else
        {
            Track();
        }
    }

    static void Menu02()
    {
        Scene02Manager sm = Make("Scene02Manager", null).AddComponent<Scene02Manager>();
        Transform t = sm.transform;
        sm.panelHelp = Panel("PanelHelp", t);
        MakeButton("butHelpClose", sm.panelHelp.transform, sm.showHelp);
        sm.panelAd = Panel("PanelAd", t);
        MakeButton("butAdShow", sm.panelAd.transform, sm.ShowRewardedAd);
        MakeButton("butAdClose", sm.panelAd.transform, sm.blockAdHide);
        sm.panelAdEnd = Panel("PanelAdEnd", t);
        MakeButton("butAdEndShow", sm.panelAdEnd.transform, sm.ShowRewardedAd);
        MakeButton("butAdEndClose", sm.panelAdEnd.transform, sm.blockAdEndHide);
        sm.panelAdFail = Panel("PanelAdFail", t);
        MakeButton("butAdFailClose", sm.panelAdFail.transform, sm.failAdHide);
        sm.panelSoon = Panel("BlockSoon", t);
        GameObject rate = Panel("PanelRate", t);
        sm.panelRateAnim = rate.GetComponent<Animator>();
        MakeButton("butRate", rate.transform, sm.rate);
        MakeButton("butRateClose", rate.transform, sm.hideRate);
        sm.butG = MakeButton("butG", t, sm.gotoPrev);
        sm.butG.AddComponent<CanvasGroup>();
        sm.butD = MakeButton("butD", t, sm.gotoNext);
        sm.butD.AddComponent<CanvasGroup>();
        MakeButton("butBack", t, sm.gotoScene01);
        MakeButton("butHelp", t, sm.showHelp);
        MakeButton("butStore", t, sm.gotoStore);
        for (int i = 1; i < 11; i++)
        {
            // Two-digit key: i = 3 gives p03 and the button Piste03, and i = 10 gives p10 and
            // Piste10.
            string key = i > 9 ? "p" + i : "p0" + i;
            // key is declared inside the loop, so each lambda keeps its own value rather than the
            // last one.
            Transform p = MakeButton("Piste" + key.Substring(1), t, () => sm.gotoPiste(key)).transform;
            Make("Color", p).AddComponent<Image>();
            Make("Score", p).AddComponent<Text>();
            Make("ScoreCons", p).AddComponent<Text>();
            Make("ScoreMax", p).AddComponent<Text>();
            Make("Image", Make("CacheImage", p).transform).AddComponent<Image>();
            // Only the tenth track's LockAd calls blockAdEnd; the others call blockAd with their
            // key.
            Action ad = () => sm.blockAd(key);
            if (i == 10)
            {
                ad = () => sm.blockAdEnd(key);
            }
            // LockAd starts hidden and, while hidden, swallows its own clicks.
            Hide(MakeButton("LockAd", p, ad).AddComponent<CanvasGroup>());
            // Made last, so it lies on top of LockAd.
            Hide(Make("Lock", p).AddComponent<CanvasGroup>());
        }
    }

    static void Track()
    {
        // Scene03Manager and HudManager share this object, which is the one Shoot finds by the
        // name SceneManager.
        GameObject o = Make("SceneManager", null);
        Scene03Manager sm = o.AddComponent<Scene03Manager>();
        HudManager hud = o.AddComponent<HudManager>();
        sm.scoreHud = Make("ScoreHud", o.transform).AddComponent<Text>();
        hud.panelDir = Make("PanelDir", o.transform);
        hud.panelDir.AddComponent<CanvasGroup>().alpha = 0f;
        hud.panelOut = Make("PanelOut", o.transform);
        hud.panelOut.AddComponent<CanvasGroup>().alpha = 0f;
        MakeButton("butReset", o.transform, sm.resetBall);
        sm.ball = Make("Ball", null);
        sm.ball.transform.position = new Vector3(0, 0.025f, 0);
        sm.ball.AddComponent<Rigidbody>();
        sm.ball.AddComponent<BallManager>().sceneManagerObject = o;
        // The camera rig, with its point of view behind the ball.
        sm.cameraManager = Make("CameraRig", null).AddComponent<CameraManager>();
        sm.cameraManager.transform.position = sm.ball.transform.position;
        sm.cameraManager.ball = sm.ball.transform;
        sm.cameraManager.rigX = Make("rigX", sm.cameraManager.transform).transform;
        sm.cameraManager.rigPov = Make("rigPov", sm.cameraManager.rigX).transform;
        // While the rig has not moved, the rig and the ball are both at (0, 0.025, 0), so the view
        // point lands at (0, 0.325, -0.6), and Scene03Manager.shoot flattens ball minus view point
        // to the direction (0, 0, 0.6).
        sm.cameraManager.rigPov.localPosition = new Vector3(0, 0.3f, -0.6f);
        // Pfin and Pout carry the colliders that hit commands hand to the ball.
        Make("Pfin", null).AddComponent<Collider>();
        Make("Pout", null).AddComponent<Collider>();
    }

    // Clicks the object as the player would: a shown overlay child that blocks raycasts takes the
    // click first; a Button runs only when it and the CanvasGroups on it and its parents are
    // interactable. False when the name is not in the scene.
    public static bool Click(string name)
    {
        GameObject o = GameObject.Find(name);
        if (o == null)
        {
            return false;
        }
        // Among the shown children that block raycasts, the last one made wins: a shown Lock on a
        // Piste button takes the click ahead of LockAd and the button.
        o = Engine.live.LastOrDefault(c => c.transform.parent == o.transform && c.GetComponent<CanvasGroup>() is CanvasGroup cg
            && cg.alpha > 0f && cg.blocksRaycasts) ?? o;
        Button button = o.GetComponent<Button>();
        // Any non-interactable CanvasGroup from the object up to the root swallows the click; true
        // still reports that the name exists.
        for (Transform t = o.transform; t != null; t = t.parent)
        {
            if (t.GetComponent<CanvasGroup>() is CanvasGroup cg && !cg.interactable)
            {
                return true;
            }
        }
        if (button != null && button.interactable)
        {
            button.onClick();
        }
        return true;
    }

    // The HUD's shot; false outside a track.
    public static bool Shoot(float value)
    {
        // In Menu01 the object named SceneManager holds a Scene01Manager, so the lookup gives null
        // and the shot is refused.
        Scene03Manager sm = GameObject.Find("SceneManager")?.GetComponent<Scene03Manager>();
        sm?.shoot(value);
        return sm != null;
    }

    // The ball touches the named collider.
    public static bool Hit(string name)
    {
        GameObject o = GameObject.Find(name);
        GameObject ball = GameObject.Find("Ball");
        if (o == null || ball == null)
        {
            return false;
        }
        // The Collision carries the target's Collider, or null if it has none; each of the ball's
        // scripts with an OnCollisionEnter method receives it.
        ball.SendMessage("OnCollisionEnter", new Collision { collider = o.GetComponent<Collider>() });
        return true;
    }
}
