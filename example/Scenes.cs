/*
 * Builds the menu and game scenes in code for the engine host. Register puts Menu at index 0 and
 * Game at index 1 into Host.scenes, which Host.LoadScene calls. The helpers Make, Add and Box
 * create objects at local positions under parents, with Box adding a tag, a layer and a cube
 * collider. Game then fills in every cross-reference between the game's components. Templates such
 * as the armour pieces, the dirt blob and the bolt go through Host.Prefab, so finding and updating
 * skip them. Menu also fills clicks, which Play's click command calls by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu (0) and game (1) scenes as the editor would have saved them: objects, components, the
/// fields the inspector sets, tags and layers. The art is blank: boxes for colliders, nothing drawn.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The menu's UI buttons by name, with what their OnClick calls.
    /// </summary>
    public static readonly Dictionary<string, Action> clicks = new Dictionary<string, Action>();

    // Layers of the pickup items, of the armour with its bolt places, and of the dirt.
    const int itemLayer = 8, armourLayer = 9, dirtLayer = 10;

    /// <summary>
    /// Must run before Host.LoadScene, which looks up the scene delegate by index.
    /// </summary>
    public static void Register()
    {
        Host.scenes[0] = Menu;
        Host.scenes[1] = Game;
    }

    /// <summary>
    /// A new object at a local position under parent.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
    {
        var obj = new GameObject(name);
        // The parent setter keeps the world position and rotation. Parenting therefore has to
        // happen while the new object still sits at the world origin, before localPosition is set;
        // in the other order, the position would be converted and lose its meaning as a local
        // offset.
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y, z);
        // The parent setter turned the identity world rotation into a local one opposite to the
        // parent's, so the rotation is reset to a local identity here.
        obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        return obj;
    }

    static T Add<T>(string name, float x = 0, float y = 0, float z = 0, Transform parent = null) where T : Component, new()
    {
        return Make(name, x, y, z, parent).AddComponent<T>();
    }

    static GameObject Box(string name, string tag, int layer, float size, float x, float y, float z, Transform parent = null)
    {
        GameObject obj = Make(name, x, y, z, parent);
        obj.tag = tag;
        obj.layer = layer;
        // The collider is a cube of edge size; callers may resize it afterwards, as the armour
        // collider does.
        obj.AddComponent<Collider>().size = new Vector3(size, size, size);
        return obj;
    }

    static void Menu()
    {
        // The Menu object carries the Button with isMenu set, plus MenuHighscore, whose highScore
        // Text lives on its own object.
        var button = Add<Button>("Menu");
        button.isMenu = true;
        button.gameObject.AddComponent<MenuHighscore>().highScore = Add<Text>("highScore");
        // This object has no components. It exists so that GameObject.Find("Start") succeeds,
        // which Play's click command requires before calling clicks["Start"].
        Make("Start");
        clicks["Start"] = button.StartGame;
    }

    static void Game()
    {
        // GameManager comes first, so it starts before GenerateBrokenArmour.
        GameObject playerObj = Make("Player");
        var game = playerObj.AddComponent<GameManager>();
        var player = playerObj.AddComponent<Player>();
        var score = playerObj.AddComponent<HighScore>();
        var inventory = playerObj.AddComponent<PlayerInventory>();
        playerObj.AddComponent<Button>();

        player.cam = Add<Camera>("Camera", 0, 0, 0, playerObj.transform);
        var look = player.cam.gameObject.AddComponent<CameraLook>();
        look.allowAxisX = true;
        look.allowAxisY = true;
        inventory.cameraAnimation = player.cam.gameObject.AddComponent<Animation>();

        // The holder turns the piece; the armour's collider and each new piece sit in it.
        var holder = Add<Animation>("armourHolder", 0, 0, 1);
        // As a child at the holder's origin, the rotator sits at world (0, 0, 1) and turns the
        // pieces placed in it.
        var rotator = Add<RotateObject>("brokenArmourHolder", 0, 0, 0, holder.transform);
        GameObject armourCollider = Box("BrokenArmourCollider", "BrokenArmourCol", armourLayer, 1, 0, 0, 0, rotator.transform);
        // Box made a unit cube; it is narrowed here to 0.4 by 0.4 by 0.2.
        armourCollider.GetComponent<Collider>().size = new Vector3(0.4f, 0.4f, 0.2f);
        var armour = armourCollider.AddComponent<GenerateBrokenArmour>();
        armour.playerObj = player;
        armour.gameManager = game;
        armour.triplanarMat = new Material { name = "triplanarMat" };
        armour.armourHolder = holder.transform;
        armour.brokenArmourHolder = rotator.transform;

        var spawner = Add<SpawnArmour>("armourSpawner");
        spawner.gameManager = game;
        // The spawn point is unparented, at world (0, 2, 6).
        spawner.spawner = Make("spawner", 0, 2, 6).transform;
        spawner.bgSmoke = Add<ParticleSystem>("bgSmoke");
        // The three slots are filled inside the loop below, at index i.
        spawner.armours = new Rigidbody[3];
        // A dirt blob: its child holds DirtAmount and the collider that the cloth scrubs.
        GameObject dirt = Make("DirtBlob");
        dirt.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Box("Dirt", "Untagged", dirtLayer, 0.1f, 0, 0, 0, dirt.transform).AddComponent<DirtAmount>();
        // The blob and its Dirt child leave the scene and serve only as DirtGenerator's dirtObj
        // template.
        Host.Prefab(dirt);
        game.brokenArmourPrefabs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Piece i has i + 2 bolt places on the face that looks at the camera once it is turned
            // to (-90, 0, 0); the bolt list is its first child.
            var mesh = Add<SkinnedMeshRenderer>("Armour" + (i + 1));
            mesh.gameObject.AddComponent<AssignBoltList>();
            GameObject boltList = Make("BoltList", 0, 0, 0, mesh.transform);
            // While BoltList is inactive, GameObject.Find skips the bolt places beneath it.
            boltList.SetActive(false);
            for (int b = 0; b < i + 2; b++)
            {
                // x is -0.1 for even b and 0.1 for odd b, while integer division makes z -0.1 for
                // b 0 and 1 and 0.1 for b 2 and 3, all at y 0.1. So Armour1 has two places at z
                // -0.1, and Armour3 has those plus (-0.1, 0.1, 0.1) and (0.1, 0.1, 0.1).
                Box("BoltPlace" + (b + 1), "BoltPlace", armourLayer, 0.05f, b % 2 * 0.2f - 0.1f, 0.1f, b / 2 * 0.2f - 0.1f, boltList.transform).AddComponent<Renderer>();
            }
            var dirtGenerator = mesh.gameObject.AddComponent<DirtGenerator>();
            dirtGenerator.childContainer = Make("DirtContainer", 0, 0, 0, mesh.transform).transform;
            dirtGenerator.centerOfArtifact = mesh.transform;
            dirtGenerator.dirtObj = dirt;
            dirtGenerator.centerOffset = 0.5f;
            dirtGenerator.numberOfRays = 10;
            // 1 << 9 is 512, so the rays can hit only the armour layer.
            dirtGenerator.mask = 1 << armourLayer;
            // Host.Prefab recurses, so BoltList, the bolt places and DirtContainer leave the scene
            // along with the piece.
            Host.Prefab(mesh.gameObject);
            game.brokenArmourPrefabs[i] = mesh.gameObject;
            // Each thrown piece is a separate bare Rigidbody template, not a copy of the mesh
            // piece.
            spawner.armours[i] = Add<Rigidbody>("ThrownArmour" + (i + 1));
            Host.Prefab(spawner.armours[i].gameObject);
        }
        player.boltPrefab = Add<Bolt>("Bolt").gameObject;
        Host.Prefab(player.boltPrefab);

        game.player = player;
        game.armourSpawner = spawner;
        game.highScore = score;
        game.objectRotator = rotator;
        game.brokenArmour = armour;
        // This is the same transform that objectRotator sits on.
        game.brokenArmourHolder = rotator.transform;
        game.armourHolderAnimation = holder;
        game.shimmerParticles = Add<ParticleSystem>("shimmerParticles");
        game.blackScreen = Add<CanvasGroup>("blackScreen");
        game.boltIsIn_src = Add<AudioSource>("boltIsIn_src");
        game.win_src = Add<AudioSource>("win_src");
        game.throwawayarmour_src = Add<AudioSource>("throwawayarmour_src");
        game.newarmour_src = Add<AudioSource>("newarmour_src");

        score.gameManager = game;
        score.score = Add<Text>("score");
        score.highScore = Add<Text>("highScore");
        score.timerText = Add<Text>("timerText");
        score.timer = Add<Text>("timer");
        score.scoreScreen = Add<CanvasGroup>("scoreScreen");

        // The items lie below the armour, within reach; the cursor rests at the lower right.
        player.highScore = score;
        // 1 << 8 | 1 << 10 is 256 + 1024 = 1280, which selects the three items and the dirt.
        player.selectionMask = 1 << itemLayer | 1 << dirtLayer;
        // 512, the armour layer only, which is the layer of the collider and the bolt places.
        player.mask = 1 << armourLayer;
        player.moveSpeed = 10;
        player.rotateSpeed = 10;
        player.offset = 0.05f;
        // All three items are on the item layer, so selectionMask picks them up; they are spaced
        // 0.3 apart in x.
        player.hammerItem = Box("hammerItem", "HammerItem", itemLayer, 0.1f, -0.3f, -0.25f, 0.7f);
        player.boltItem = Box("boltItem", "BoltItem", itemLayer, 0.1f, 0, -0.25f, 0.7f);
        player.clothItem = Box("clothItem", "ClothItem", itemLayer, 0.1f, 0.3f, -0.25f, 0.7f);
        // As a child of the camera, this point follows the view. cursorTransform starts unparented
        // at the same place, which matches while the camera is at the origin and unturned.
        player.defaultCursorPosition = Make("defaultCursorPosition", 0.3f, -0.3f, 0.5f, player.cam.transform).transform;
        player.cursorTransform = Make("cursorTransform", 0.3f, -0.3f, 0.5f).transform;
        player.hammerCursor = Make("hammerCursor", 0, 0, 0, player.cursorTransform);
        player.hammerAnim = player.hammerCursor.AddComponent<Animation>();
        player.hammerBashClip = new AnimationClip { name = "hammer_bash" };
        player.hammerHeadTransform = Make("hammerHeadTransform", 0, 0.1f, 0, player.hammerCursor.transform).transform;
        player.boltCursor = Make("boltCursor", 0, 0, 0, player.cursorTransform);
        player.clothCursor = Make("clothCursor", 0, 0, 0, player.cursorTransform);
        player.clothCursorCloth = Make("clothCursorCloth", 0, 0, 0, player.cursorTransform);
        player.clothAnim = player.clothCursorCloth.AddComponent<Animation>();
        // The cursors start inactive, so their behaviours do not update and Find skips them.
        foreach (GameObject cursor in new[] { player.hammerCursor, player.boltCursor, player.clothCursor, player.clothCursorCloth })
        {
            cursor.SetActive(false);
        }

        player.sparksParticles = Add<ParticleSystem>("sparksParticles");
        player.sparksParticlesTransform = player.sparksParticles.transform;
        player.smokeSmallParticles = Add<ParticleSystem>("smokeSmallParticles");
        player.smokeSmallParticlesTransform = player.smokeSmallParticles.transform;
        player.smokeParticles = Add<ParticleSystem>("smokeParticles");
        player.smokeParticlesTransform = player.smokeParticles.transform;
        player.brushParticles = Add<ParticleSystem>("brushParticles");
        player.hammer_src = Add<AudioSource>("hammer_src");
        player.bolthammer_src = Add<AudioSource>("bolthammer_src");
        player.bolt_src = Add<AudioSource>("bolt_src");
        player.pickup_src = Add<AudioSource>("pickup_src");
        player.cloth_src = Add<AudioSource>("cloth_src");
        // No field set in this method refers to these two objects, so they can be reached only by
        // name.
        Add<AudioSource>("CleanDingAudio");
        Add<ParticleSystem>("DirtCleanSplash");
    }
}
