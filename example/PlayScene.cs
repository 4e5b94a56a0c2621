/*
 * Builds the scene registered as "play": prefabs kept as resources (an enemy, a popup hint, a
 * return panel and thirteen heads), then the manager objects, a canvas of panels, the player and a
 * floor, with each script's fields wired to the objects it uses. Build runs inside Engine's scene
 * load with the loading flag set, so no script wakes until all the wiring is done. Objects made
 * inactive wake only when something later shows them. Load asks for build index 0 and steps two
 * frames; the first of them ends with the build.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: the scene "play" with its prefabs, built as the engine would load it, with the
/// objects named as the scripts find them.
/// </summary>
public static class PlayScene
{
    // Build index 0: ReturnPanel loads 0 and SDKManager loads "play".
    static PlayScene()
    {
        // Runs before the first use of Load, so "play" is already index 0 when Load asks for it.
        Engine.AddScene("play", Build);
    }

    // The first frame builds the scene, the second starts its scripts.
    public static void Load()
    {
        SceneManager.LoadScene(0);
        Engine.Frame();
        Engine.Frame();
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // A null parent leaves it at the root; SetParent keeps the world position, which is zero
        // for a new object.
        go.transform.SetParent(parent?.transform);
        go.SetActive(active);
        return go;
    }

    static void Build()
    {
        // Prefabs, outside the scene; the art is blank.
        GameObject enemy = Make("enemy");
        enemy.tag = "enemy";
        // This Animator lives in the prefab; Instantiate remaps the field, so each copy drives its
        // own Animator.
        enemy.AddComponent<EnemyControl>().animator = enemy.AddComponent<Animator>();
        enemy.AddComponent<CapsuleCollider>();
        enemy.AddComponent<Rigidbody>();
        Make("body", enemy);
        Make("label", enemy);
        // The prefab tree leaves the scene's object list, so its scripts never run;
        // UIControler.Start copies it once per spawn position.
        Engine.AddResource("enemy", enemy);
        GameObject hint = Make("PopupHint");
        Make("Text", hint).AddComponent<Text>();
        Engine.AddResource("UI/PopupHint", hint);
        Engine.AddResource("UI/ReturnPanel", Make("ReturnPanel").AddComponent<ReturnPanel>().gameObject);
        for (int i = 1; i <= 13; i++)
        {
            Engine.AddResource("head/head_" + i, Make("head_" + i));
        }

        GameObject managerObject = Make("Manager");
        managerObject.AddComponent<AudioSource>();
        Manager manager = managerObject.AddComponent<Manager>();
        SDKManager sdk = Make("SDKManager").AddComponent<SDKManager>();
        UIControler ui = Make("UIControler").AddComponent<UIControler>();

        GameObject canvas = Make("Canvas");
        sdk.startButton = Make("StartButton", canvas);
        GameObject gamePanel = Make("GamePanel", canvas);
        // Starts hidden; UIControler.SetJlButton shows it for ggType 2 and 3.
        ui.jlButton = Make("JlButton", gamePanel, false);
        ui.stuggleImg = Make("StruggleImg", canvas, false);
        ui.stuggleImg.AddComponent<Image>();
        ui.stuggleImg.AddComponent<Struggle>();
        ui.failPanel = Make("FailPanel", canvas, false);
        ui.failPanel.AddComponent<FailPanel>().gamePanel = gamePanel;
        // Hidden until EnemyControl shows manager.resultPanel when enemyNum reaches 0.
        ResultPanel result = Make("ResultPanel", canvas, false).AddComponent<ResultPanel>();
        result.gamePanel = gamePanel;
        result.jlPanel = Make("JlPanel", result.gameObject);
        result.showTheContainer = Make("HeadContainer", result.gameObject);
        result.headParent = Make("HeadParent", result.showTheContainer).transform;
        Make("head", result.headParent.gameObject);
        sdk.resultPanel = result;
        manager.resultPanel = result.transform;

        GameObject player = Make("player");
        // Yaw 180: the stub's forward is then (0, 0, -1).
        player.transform.localEulerAngles = new Vector3(0, 180, 0);
        PlayerControler playerControler = player.AddComponent<PlayerControler>();
        playerControler.animator = player.AddComponent<Animator>();
        // Five clips; clip 3, the empty grab, is short.
        var clips = new AnimationClip[5];
        for (int i = 0; i < clips.Length; i++)
        {
            // Clip 3 lasts 0.5 and the others 1; the stub's Animator plays clip v when an integer
            // parameter is set to v.
            clips[i] = new AnimationClip { length = i == 3 ? 0.5f : 1f };
        }
        playerControler.animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips };
        player.AddComponent<CapsuleCollider>();
        player.AddComponent<Rigidbody>();
        playerControler.wdEffect = Make("wdEffect", player, false);
        playerControler.nameLabel = Make("name", player).AddComponent<Text>();
        playerControler.etc = Make("Joystick").AddComponent<ETCJoystick>();
        manager.a = playerControler;

        ui.enemys = Make("enemys");
        ui.enemy = enemy;
        // Its top is at y 0; it covers every spawn position with about 2 units to spare.
        BoxCollider floor = Make("floor").AddComponent<BoxCollider>();
        floor.center = new Vector3(0.95f, -0.5f, -1.91f);
        // x spans -9.15 to 11.05 and z spans -8.41 to 4.59; EnemyControl counts an enemy out at y
        // -2 or below.
        floor.size = new Vector3(20.2f, 1f, 13f);
    }
}
