/*
 * Builds a fresh scene for the example and the tests. It clears the engine's objects, empties the
 * held input and subscribes a recorder to each Events value. It then creates a camera, two
 * patterned walls, a win trigger, an enemy, and the player with its UI, skin and stamina bar. The
 * player's private component fields are filled by reflection, and the returned scene keeps the
 * references that Status and the tests read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FMODUnity;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2021
{
    // Builds the game's scene as Unity would load it from a scene file: objects, components and serialized fields.
    public class GameScene
    {
        public GameObject player;
        public PlayerManager manager;
        public PlayerCamouflage camouflage;
        public RawImage patternUI;
        public Material skin;
        public Image staminaBar;
        public Animator animator;
        public EnemyController enemy;
        /// <summary>
        /// Every event broadcast through Messenger after Load, in the order heard; the tests
        /// compare it with whole expected sequences.
        /// </summary>
        public readonly List<Events> heard = new();

        public static GameScene Load()
        {
            // Sends OnDisable to behaviours that are awake and enabled, then drops every object,
            // so an earlier Load's objects get no more frames and are not found by
            // FindObjectsOfType.
            Engine.Unload();
            // Holding nothing empties the next input, so buttons held in an earlier run do not
            // carry into this scene's first frame.
            ReInput.players.GetPlayer(0).Hold();
            var scene = new GameScene();
            foreach (var e in Enum.GetValues<Events>())
            {
                // A foreach variable is scoped to one iteration, so each lambda prints and records
                // its own event.
                Messenger.AddListener(e, () => { Console.WriteLine($"> {e}"); scene.heard.Add(e); });
            }

            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            // LookRotation normalizes (1, -0.5, 0) to about (0.894, -0.447, 0), and its right
            // works out to (0, 0, -1).
            camera.transform.rotation = Quaternion.LookRotation(new Vector3(1, -0.5f, 0), Vector3.up);

            // The list order is the selection order the tests expect: the scene starts on Leaves,
            // Right gives Bark, and Left wraps round to Stones.
            var patterns = new[] { "Leaves", "Bark", "Stones" }
                .Select(n => new CamouflageData { name = n, texture = new Texture { name = n } }).ToArray();
            // Stones gets no wall, so this scene has no surface of that pattern.
            Wall("Leaves Wall", new Vector3(2, 0, 0), patterns[0]);
            Wall("Bark Wall", new Vector3(0, 0, -2), patterns[1]);

            // A player collider of radius 0.5 touches this radius-1 trigger at x = -3 once the
            // player's x is -1.5 or less.
            var winItem = new GameObject("Win Item") { tag = "WinItem" };
            winItem.transform.position = new Vector3(-3, 0, 0);
            var winCollider = winItem.AddComponent<SphereCollider>();
            winCollider.isTrigger = true;
            winCollider.radius = 1;
            scene.enemy = new GameObject("Enemy").AddComponent<EnemyController>();

            scene.player = new GameObject("Player");
            scene.player.AddComponent<CapsuleCollider>();
            scene.player.AddComponent<PlayerMovementController>();
            scene.camouflage = scene.player.AddComponent<PlayerCamouflage>();
            scene.manager = scene.player.AddComponent<PlayerManager>();
            scene.animator = scene.player.AddComponent<Animator>();
            scene.patternUI = new GameObject("Pattern UI").AddComponent<RawImage>();
            scene.skin = new Material { name = "Chameleon Skin" };
            scene.staminaBar = new GameObject("Stamina Bar").AddComponent<Image>();
            var groundRobe = new GameObject("Ground Robe");
            groundRobe.SetActive(false);

            // The mask 1 << 8 = 256 selects only layer 8, which is the layer the walls use.
            Serialize(scene.camouflage, ("camouflageWallLayerMask", new LayerMask { value = 1 << 8 }),
                ("camouflageItems", patterns), ("textureUI", scene.patternUI), ("chameleonSkinMats", new[] { scene.skin }),
                ("robeSfx", new GameObject("Robe SFX").AddComponent<StudioEventEmitter>()),
                ("camoSelect", new GameObject("Camo Select SFX").AddComponent<StudioEventEmitter>()));
            // Runs from red at 0 to green at 1; the stamina test expects red once the bar is spent
            // and green once it has refilled.
            Serialize(scene.manager, ("staminaBarUI", scene.staminaBar), ("animator", scene.animator), ("groundRobe", groundRobe),
                ("staminaBarGradient", new Gradient { from = new Color(1, 0, 0), to = new Color(0, 1, 0) }));
            return scene;
        }

        /// <summary>
        /// Reads every value fresh, so the line shows the state after the last frame: floats to two
        /// decimals, and vectors and colours through their own ToString.
        /// </summary>
        public string Status()
        {
            var t = player.transform;
            return $"position {t.position} facing {t.forward} hidden {camouflage.IsHidden} stamina {staminaBar.fillAmount:0.00} " +
                   $"bar {staminaBar.color} pattern {patternUI.texture.name} blend {skin.GetFloat("_Blend"):0.00} " +
                   $"speed {animator.GetFloat("Speed"):0.00} camo {animator.GetBool("Camo")} enemy {(enemy.enabled ? "on" : "off")}";
        }

        private static void Wall(string name, Vector3 position, CamouflageData pattern)
        {
            var wall = new GameObject(name) { layer = 8 }; // the camouflage layer
            wall.transform.position = position;
            // The default radius of 0.5 lets Physics.OverlapSphere reach the wall once the query
            // sphere comes within 0.5 of its centre.
            wall.AddComponent<SphereCollider>();
            wall.AddComponent<CamouflageSurface>().camouflageType = pattern;
        }

        /// <summary>
        /// Only non-public instance fields declared on the runtime type are searched. A public
        /// field, a misspelled name or a field that is private to a base class gives null from
        /// GetField, and SetValue then throws.
        /// </summary>
        private static void Serialize(object component, params (string field, object value)[] fields)
        {
            foreach (var (field, value) in fields)
            {
                component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
            }
        }
    }
}
