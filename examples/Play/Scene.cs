/*
 * Builds a game scene entirely in code and returns it with its root still inactive. Nothing in it
 * wakes until Player activates the root. Small helpers create child objects at local positions and
 * add sprites, texts, collider widgets and buttons. All sprites point at one atlas holding a
 * single "blank" sprite. BuildGame sets up the atlas, font, prefab holder, camera and services
 * first, then the game-logic object, then each screen part. Every part reads objects that earlier
 * steps created, so the order matters. BuildAdligatorExample makes a separate, much smaller scene
 * with only a camera and two components.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// Builds, under an inactive root, the objects that the game's scene asset would hold and wires
    /// them as the scene would; activating the root wakes the game. Art is a blank placeholder: one
    /// atlas with one blank sprite, blank textures and a placeholder font. World units are pixels of
    /// the 720 x 1280 screen; UI widgets are on layer 31.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Widget puts every collider widget on this layer, and Player.Look lists enabled colliders
        /// on it as clickable.
        /// </summary>
        public const int UILayer = 31;

        /// <summary>
        /// Player reads Root to activate the scene and Camera to map world points to the screen.
        /// Logic stays null in the Adligator example.
        /// </summary>
        public GameObject Root;
        public CGameLogic Logic;
        public Camera Camera;

        /// <summary>
        /// These are set at the start of BuildGame. Sprite, SpriteOf and Text read them, so those
        /// helpers only give a usable atlas and font after that point.
        /// </summary>
        FUIAtlas _Atlas;
        Font _Font;
        /// <summary>
        /// The inactive holder for templates (cut effect, brick piece, confetti, leaderboard rows).
        /// Objects under it do not run while they stay there.
        /// </summary>
        GameObject _Prefabs;

        public static Scene Build(string serverUrl)
        {
            var scene = new Scene();
            scene.BuildGame(serverUrl);
            return scene;
        }

        // Building blocks

        static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            var g = new GameObject(name);
            // The parent is set with worldPositionStays false, so the localPosition set next is
            // measured from the parent.
            g.transform.SetParent(parent, false);
            g.transform.localPosition = new Vector3(x, y, z);
            return g;
        }

        static T Comp<T>(string name, Transform parent, float x = 0, float y = 0, float z = 0) where T : Component =>
            Obj(name, parent, x, y, z).AddComponent<T>();

        /// <summary>
        /// Values are read as time,value pairs, and integer division drops an unpaired last value.
        /// Curve(0, 1.2f, 40, 0.5f) gives keys (0, 1.2) and (40, 0.5); five values would give only
        /// two keys.
        /// </summary>
        static AnimationCurve Curve(params float[] timeValues)
        {
            var keys = new Keyframe[timeValues.Length / 2];
            for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValues[2 * i], timeValues[2 * i + 1]);
            return new AnimationCurve(keys);
        }

        /// <summary>
        /// Rise goes from 0 to 1, Pop overshoots to 1.2 at 0.6 and settles at 1, and Bump goes 0,
        /// 1, 0 with its peak at the halfway point.
        /// </summary>
        static AnimationCurve Rise() => Curve(0, 0, 1, 1);
        static AnimationCurve Pop() => Curve(0, 0, 0.6f, 1.2f, 1, 1);
        static AnimationCurve Bump() => Curve(0, 0, 0.5f, 1, 1, 0);

        /// <summary>
        /// Only the target's GameObject and the method name are stored, as a string, so nothing
        /// here checks that a method of that name exists.
        /// </summary>
        static FUIEventHandler Handler(Component target, string method) =>
            new FUIEventHandler { _Target = target.gameObject, _Method = method };

        /// <summary>
        /// The "blank" GUID must match the single sprite added to the atlas in BuildGame. The size
        /// comes from w and h, not from the 4 x 4 texture.
        /// </summary>
        T SpriteOf<T>(T sprite, float w, float h, Color color) where T : FUISpriteBase
        {
            sprite._Atlas = _Atlas;
            sprite._SpriteGUID = "blank";
            sprite._Width = w;
            sprite._Height = h;
            sprite._Color = color;
            return sprite;
        }

        FUISprite Sprite(string name, Transform parent, float x, float y, float w, float h, Color color) =>
            SpriteOf(Comp<FUISprite>(name, parent, x, y), w, h, color);

        static FUIPlane Plane(string name, Transform parent, float x, float y, float w, float h)
        {
            var plane = Comp<FUIPlane>(name, parent, x, y);
            plane._Width = w;
            plane._Height = h;
            return plane;
        }

        TextMesh Text(string name, Transform parent, float x, float y, string text, float size = 20f)
        {
            // Text sits at z -1 relative to its parent, one unit toward the camera, which is at z
            // -1000.
            var mesh = Comp<TextMesh>(name, parent, x, y, -1);
            mesh.text = text;
            mesh.font = _Font;
            mesh.characterSize = size;
            mesh.anchor = TextAnchor.MiddleCenter;
            return mesh;
        }

        /// <summary>
        /// The collider is w x h, centred on the object, and on the UI layer. The default z of -10
        /// puts widgets nearer the camera than sprites at z 0. The requested component is added
        /// after the collider.
        /// </summary>
        static T Widget<T>(string name, Transform parent, float x, float y, float w, float h, float z = -10) where T : Component
        {
            var g = Obj(name, parent, x, y, z);
            g.layer = UILayer;
            g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
            return g.AddComponent<T>();
        }

        FUIFadeableButton Fadeable(string name, Transform parent, float x, float y, Component target, string method, string label)
        {
            // The 160 x 80 collider matches the size of the button's sprite.
            var button = Widget<FUIFadeableButton>(name, parent, x, y, 160, 80);
            button._Sprite = Sprite(name + "Sprite", button.transform, 0, 0, 160, 80, Color.white);
            button._Label = Text(name + "Label", button.transform, 0, 0, label);
            button._FadeTime = 0.2f;
            button._OnClick = Handler(target, method);
            return button;
        }

        FUIButton Button(string name, Transform parent, float x, float y, Component target, string method, string label)
        {
            var button = Widget<FUIButton>(name, parent, x, y, 160, 80);
            button._Sprite = Sprite(name + "Sprite", button.transform, 0, 0, 160, 80, Color.white);
            button._Label = Text(name + "Label", button.transform, 0, 0, label);
            button._OnClick = Handler(target, method);
            return button;
        }

        FUICheckbox Checkbox(string name, Transform parent, float x, float y, Component target, string method, string label)
        {
            var box = Widget<FUICheckbox>(name, parent, x, y, 160, 80);
            // The gray off sprite and the white check sprite overlap at 60 x 60, and the label
            // sits 50 units below them.
            box._Sprite = Sprite(name + "Off", box.transform, 0, 0, 60, 60, Color.gray);
            box._CheckSprite = Sprite(name + "On", box.transform, 0, 0, 60, 60, Color.white);
            box._Label = Text(name + "Label", box.transform, 0, -50, label);
            box._OnCheckedChanged = Handler(target, method);
            return box;
        }

        /// <summary>
        /// The world position is set, not the local one, so the target keeps the given world point
        /// whatever its parent is. Limb and LookAt pass a bone's current world position.
        /// </summary>
        static Transform Target(string name, Transform parent, Vector3 position)
        {
            var t = Obj(name, parent).transform;
            t.position = position;
            return t;
        }

        // The scene

        void BuildGame(string serverUrl)
        {
            // Everything below is built under an inactive root so no component wakes while its
            // fields are still unset.
            Root = new GameObject("Scene");
            Root.SetActive(false);
            Transform root = Root.transform;

            _Font = new Font("Placeholder");
            _Atlas = Comp<FUIAtlas>("Atlas", root);
            // One 4 x 4 texture and one sprite, "blank", serve every sprite in the scene.
            _Atlas._TextureWidth = 4;
            _Atlas._TextureHeight = 4;
            _Atlas._Sprites.Add(new CSpriteInfo { _GUID = "blank", _Dimensions = new Vector2(4, 4) });
            _Atlas._SpriteTextures = new[] { new Texture2D(4, 4) { name = "blank" } };
            // Disabling the holder keeps all templates under it inactive.
            _Prefabs = Obj("Prefabs", root);
            _Prefabs.SetActive(false);

            // Camera: the UI and the game share one orthographic camera, 720 units wide.
            var cameraObject = Obj("Camera", root, 0, 0, -1000);
            // The MainCamera tag lets Unity's Camera.main find this camera.
            cameraObject.tag = "MainCamera";
            Camera = cameraObject.AddComponent<Camera>();
            var uiCamera = cameraObject.AddComponent<FUICamera>();
            // The UI camera snaps to a width of 720 units, matching world units to pixels of the
            // 720-wide screen.
            uiCamera._SnapToWidth = true;
            uiCamera._Width = 720;
            uiCamera._ListenersRoot = root;
            var fuiRoot = Comp<FUIRoot>("FUIRoot", root);
            fuiRoot._Camera = uiCamera;
            fuiRoot._GameCamera = Camera;
            // Placed at 5000, 5000, well outside the visible 720 x 1280 area.
            Comp<FUILabelMeasurement>("_LabelMeasurement", root, 5000, 5000);

            // Services come before the game logic so their OnEnable runs before its Awake.
            var services = Obj("Services", root);
            // The input manager gets the screen width and a swipe distance of 60. Player.Swipe
            // moves 300 units over its frames, well past that distance.
            var inputManager = services.AddComponent<CInputManager>();
            inputManager._ScreenWidth = 720;
            inputManager._SwipeDistance = 60;
            var persistentData = services.AddComponent<CPersistentData>();
            persistentData._CurrentVersion = 1;
            var gameServices = services.AddComponent<CGameServices>();
            var etcetera = services.AddComponent<CEtcetera>();
            etcetera._IOSStoreID = "1000000000";
            etcetera._RemindLaterHours = 24;
            var screenshot = services.AddComponent<CScreenshot>();
            var advertising = services.AddComponent<CAdvertising>();
            advertising._AndroidApplicationKey = "placeholder-app-key";
            advertising._AndroidUnityAdsApplicationId = "placeholder-ads-id";
            var backend = services.AddComponent<CBackendHelper>();
            backend._ServerUrl = serverUrl;
            backend._LogGet = true;
            var inApps = services.AddComponent<CInApps>();
            inApps._AndroidPublicKey = "placeholder-public-key";
            var adligator = services.AddComponent<CAdligator>();
            adligator._AppId = "placeholder-adligator-id";
            var pooling = Comp<CObjectPool>("Pool", root);

            // The object is made inactive before CGameLogic is added, so its Awake cannot run
            // while the fields below are still empty. It is not parented to the root until the end
            // of BuildGame.
            var logicObject = new GameObject("GameLogic");
            logicObject.SetActive(false);
            var logic = logicObject.AddComponent<CGameLogic>();
            Logic = logic;

            // The tap zone covers the whole 720 x 1280 screen at z 50, farther from the camera
            // than the widgets at z -10.
            var tapZone = Widget<FUIButton>("TapZone", root, 0, 0, 720, 1280, 50);
            inputManager._TapZone = tapZone;

            logic._FUIRoot = fuiRoot;
            logic._Pooling = pooling;
            logic._InputManager = inputManager;
            logic._PersistentData = persistentData;
            logic._GameServices = gameServices;
            logic._Etcetera = etcetera;
            logic._Screenshot = screenshot;
            logic._Advertising = advertising;
            logic._BackendHelper = backend;
            logic._InApps = inApps;
            logic._Adligator = adligator;

            // The brick period curve falls from 1.2 at time 0 to 0.5 at time 40. Each period is
            // then scaled by a random factor between 0.9 and 1.1.
            logic._BrickPeriodCurve = Curve(0, 1.2f, 40, 0.5f);
            logic._BrickPeriodRandom = new Vector2(0.9f, 1.1f);
            logic._PerfectCutDifference = 0.05f;
            logic._PerfectCutDifficultyReduction = 1f;

            // The parts are built in this order because BuildShop reads the guy's face and body,
            // and BuildMenu reads the button sprites it just made.
            BuildBackground(logic, root);
            BuildGuy(logic, root);
            BuildBrick(logic, root);
            BuildMenu(logic, root);
            BuildGameOver(logic, root);
            BuildSettings(logic, root);
            BuildShop(logic, root);
            BuildLeaderboards(logic, root);
            BuildNotification(logic, root);

            // Last, so every other part is awake before the game logic wakes.
            logicObject.transform.SetParent(root, false);
            // This restores the object's own active flag. Because Root is still inactive, the game
            // logic wakes only when Player activates Root.
            logicObject.SetActive(true);
        }

        void BuildBackground(CGameLogic logic, Transform root)
        {
            // The ray sprite sits at z 100 and is white at alpha 0.2, behind the game objects at z
            // 0 and in front of the background planes.
            var background = SpriteOf(Comp<CBackgroundAnimation>("Background", root, 0, 0, 100), 10, 10, new Color(1, 1, 1, 0.2f));
            var textures = new List<Texture>();
            for (int i = 0; i < 3; i++) textures.Add(new Texture2D(4, 4) { name = "background-" + i });
            // Three textures are created, and the first is shown on the background plane at start.
            background._BackgroundTextures = textures;
            background._Background = Plane("BackgroundPlane", root, 0, 0, 720, 1280);
            background._Background.transform.localPosition = new Vector3(0, 0, 200);
            background._Background.GetComponent<Renderer>().material.mainTexture = textures[0];
            background._BackgroundBlend = Plane("BackgroundBlend", root, 0, 0, 720, 1280);
            // The blend plane is at z 199, just in front of the background at z 200. It stays
            // inactive until a blend shows it. Plane sets z 0, so both positions are set again
            // here.
            background._BackgroundBlend.transform.localPosition = new Vector3(0, 0, 199);
            background._BackgroundBlend.gameObject.SetActive(false);
            background._BackgroundBlendTime = 0.5f;
            background._BackgroundBlendAnimation = Rise();
            background._Radius = 1500;
            background._RayOffset = 0.6f;
            background._WidthAnimationTime = 4;
            background._WidthAnimation = Bump();
            background._WidthAnimationRange = new Vector2(0.2f, 0.35f);
            background._RotationSpeed = 0.1f;
            logic._Background = background;

            var zoom = Comp<CZoomAnimation>("Zoom", root);
            zoom._Camera = Camera;
            zoom._Time = 0.8f;
            // The zoom curve goes from 1.2 at the start to 1 at the end, over a time of 0.8.
            zoom._ZoomAnimation = Curve(0, 1.2f, 1, 1);
            logic._ZoomAnimation = zoom;

            // A full-screen black sprite at z -100, in front of the game objects and the widgets
            // at z -10.
            logic._Fade = Sprite("Fade", root, 0, 0, 720, 1280, Color.black).gameObject;
            logic._Fade.transform.localPosition = new Vector3(0, 0, -100);
        }

        void BuildGuy(CGameLogic logic, Transform root)
        {
            // The guy's origin is 250 units below the screen centre; all rig parts below are
            // placed relative to it.
            var guyObject = Obj("Guy", root, 0, -250);
            var guy = guyObject.AddComponent<CGuy>();
            Transform g = guyObject.transform;
            logic._Guy = guy;

            guy._BodyPositionRotationRange = 12;
            guy._BodyRotationRange = 10;
            guy._BobAmount = new Vector2(0, 4);
            guy._AngleRatio = 100;
            guy._BodyDropAmount = 12;
            guy._ArmDropAmount = 10;
            guy._LegLiftRatio = Curve(0, 0, 1, 1);
            guy._LegLiftRotationRadius = 8;
            guy._LegLiftRotationPeriod = 1;
            guy._ArmDropRatio = Rise();

            // The body pivot is 150 units below the guy's origin. Pose rotates each pose's targets
            // around this point's world position.
            guy._BodyPivot = Obj("BodyPivot", g, 0, -150).transform;
            var body = Sprite("Body", g, 0, 0, 120, 160, Color.white).transform;
            guy._Body = body;
            var face = Obj("Face", body, 0, 110).AddComponent<CGuyFace>();
            BuildFace(face);
            guy._Face = face;

            // The arms and the legs bend in mirrored directions: the left arm and right leg have
            // bendRight false, and the right arm and left leg have it true.
            guy._ShoulderLeftIK = Limb("ArmLeft", body, g, new Vector3(-60, 50), new Vector3(-60, -50), new Vector3(-10, -60), false, out var wristLeft);
            guy._ShoulderRightIK = Limb("ArmRight", body, g, new Vector3(60, 50), new Vector3(60, -50), new Vector3(10, -60), true, out var wristRight);
            guy._HipLeftIK = Limb("LegLeft", body, g, new Vector3(-40, -80), new Vector3(-20, -70), new Vector3(0, -70), true, out var ankleLeft);
            guy._HipRightIK = Limb("LegRight", body, g, new Vector3(40, -80), new Vector3(20, -70), new Vector3(0, -70), false, out var ankleRight);
            guy._ArmLeftLookAt = LookAt("HandLeft", wristLeft, g, new Vector3(0, 30), out var gripLeft);
            guy._ArmRightLookAt = LookAt("HandRight", wristRight, g, new Vector3(0, 30), out var gripRight);
            guy._AnkleLeftLookAt = LookAt("FootLeft", ankleLeft, g, new Vector3(-30, 0), out _);
            guy._AnkleRightLookAt = LookAt("FootRight", ankleRight, g, new Vector3(30, 0), out _);
            guy._LeftGrip = gripLeft;
            guy._RightGrip = gripRight;
            guy._AnkleLeftLift = Obj("AnkleLeftLift", g, -70, -140).transform;
            guy._AnkleRightLift = Obj("AnkleRightLift", g, 70, -140).transform;

            // The barbell sits at z -5, in front of the guy. Its weights at x -180 and 190 line up
            // with LeftTarget and RightTarget in BuildBrick.
            var barbell = Obj("Barbell", root, 0, 0, -5).AddComponent<CBarbell>();
            barbell._LeftWeight = Sprite("WeightLeft", barbell.transform, -180, 0, 40, 40, Color.gray);
            barbell._RightWeight = Sprite("WeightRight", barbell.transform, 190, 0, 40, 40, Color.gray);
            barbell._MinSize = 40;
            barbell._MaxSize = 140;
            barbell._BricksForMaxSize = 30;
            guy._Barbell = barbell;

            guy._BodyDropImpulse = Comp<CAnimatedImpulse>("BodyDropImpulse", g);
            guy._BodyDropImpulse._Damping = 0.1f;
            guy._BodyDropImpulse._ImpulseTime = 0.3f;
            guy._BodyDropImpulse._ImpulseAnimation = Bump();
            guy._ArmLeftDropImpulse = MultiImpulse("ArmLeftDropImpulse", g);
            guy._ArmRightDropImpulse = MultiImpulse("ArmRightDropImpulse", g);
            guy._BarbellLeftPopImpulse = MultiImpulse("BarbellLeftPopImpulse", g);
            guy._BarbellRightPopImpulse = MultiImpulse("BarbellRightPopImpulse", g);

            // Poses: the rig's rest targets shifted and turned as each pose needs.
            guy._StartUpPose = Pose<CGuyPose>("StartUpPose", guy, root, new Vector3(0, 900), 0);
            guy._StartDropPose = Drop("StartDropPose", guy, root);
            guy._FallLeftPose = Pose<CGuyPose>("FallLeftPose", guy, root, new Vector3(-120, -60), 25);
            guy._FallRightPose = Pose<CGuyPose>("FallRightPose", guy, root, new Vector3(120, -60), -25);
            guy._FlyLeftPose = Pose<CGuyPose>("FlyLeftPose", guy, root, new Vector3(-260, 0), 0);
            guy._FlyRightPose = Pose<CGuyPose>("FlyRightPose", guy, root, new Vector3(260, 0), 0);
            guy._JumpUpPose = Pose<CGuyPose>("JumpUpPose", guy, root, new Vector3(0, 150), 0);
            guy._JumpDrop = Drop("JumpDrop", guy, root);

            var idle = Pose<CGuyIdleAnimation>("IdleAnimation", guy, root, Vector3.zero, 0);
            idle._PushPeriod = 1.2f;
            idle._LeanPeriod = 3;
            idle._DropPeriod = 1.6f;
            idle._PushAnimation = Bump();
            idle._LeanAnimation = Curve(0, 0, 0.25f, 0.3f, 0.75f, -0.3f, 1, 0);
            idle._DropAnimation = Curve(0, 0, 0.5f, 6, 1, 0);
            idle._EaseInPeriod = 0.5f;
            idle._EaseOutPeriod = 0.3f;
            guy._IdleAnimation = idle;

            // The shadow sits 480 units below centre, near the bottom edge of the 1280-unit-high
            // screen.
            Sprite("Shadow", root, 0, -480, 200, 20, new Color(0, 0, 0, 0.3f)).gameObject.AddComponent<CGuyShadow>();
        }

        /// <summary>
        /// Builds a two-bone chain: upper under body, lower under upper, and an end point under
        /// lower. The IK component goes on the upper bone. Its target starts at the end point's
        /// world position, so the chain starts already reaching its target. The target is parented
        /// to the guy, not the body, so moving the body does not drag the target along.
        /// </summary>
        CSimplestIK Limb(string name, Transform body, Transform guy, Vector3 start, Vector3 joint, Vector3 end, bool bendRight, out Transform endBone)
        {
            var upper = Sprite(name + "Upper", body, start.x, start.y, 20, 60, Color.white).transform;
            var lower = Sprite(name + "Lower", upper, joint.x, joint.y, 18, 60, Color.white).transform;
            endBone = Obj(name + "End", lower, end.x, end.y).transform;
            var ik = upper.gameObject.AddComponent<CSimplestIK>();
            ik._Start = upper;
            ik._Joint = lower;
            ik._End = endBone;
            ik._Target = Target(name + "Target", guy, endBone.position);
            ik._BendRight = bendRight;
            return ik;
        }

        /// <summary>
        /// The tip is a child of the joint, and a visible 24 x 24 sprite sits halfway to it. The
        /// look-at target starts at the tip's world position, so the bone starts already pointing
        /// at its target.
        /// </summary>
        CBoneLookAt LookAt(string name, Transform joint, Transform guy, Vector3 tip, out Transform end)
        {
            end = Obj(name + "Tip", joint, tip.x, tip.y).transform;
            Sprite(name, joint, tip.x / 2, tip.y / 2, 24, 24, Color.white);
            var lookAt = joint.gameObject.AddComponent<CBoneLookAt>();
            lookAt._Joint = joint;
            lookAt._End = end;
            lookAt._Target = Target(name + "Target", guy, end.position);
            return lookAt;
        }

        /// <summary>
        /// Every multi-impulse gets the same damping (0.1), impulse damping (0.2) and impulse time
        /// (0.2); only the name and parent differ.
        /// </summary>
        static CAnimatedMultiImpulse MultiImpulse(string name, Transform parent)
        {
            var impulse = Comp<CAnimatedMultiImpulse>(name, parent);
            impulse._Damping = 0.1f;
            impulse._ImpulseDamping = 0.2f;
            impulse._ImpulseTime = 0.2f;
            return impulse;
        }

        /// <summary>A pose component with its own targets; set through reflection as the nine names are shared by CGuyPose, CGuyDrop and CGuyIdleAnimation.</summary>
        static T Pose<T>(string name, CGuy guy, Transform root, Vector3 shift, float angle) where T : MonoBehaviour
        {
            // The pose object sits at the root's origin. Its targets are its children, named after
            // the field without the underscore, such as "ArmLeft".
            var pose = Comp<T>(name, root);
            Quaternion turn = Quaternion.AngleAxis(angle, Vector3.forward);
            Vector3 pivot = guy._BodyPivot.position;
            Transform Place(string part, Transform rest)
            {
                // A rest position is turned about the pivot by angle and then shifted. For
                // FallLeftPose (25 degrees, shift -120, -60), a point 100 units right of the pivot
                // lands at about pivot + (90.6, 42.3) + (-120, -60) = pivot + (-29.4, -17.7).
                var t = Target(part, pose.transform, pivot + turn * (rest.position - pivot) + shift);
                t.rotation = turn * rest.rotation;
                return t;
            }
            var fields = new (string, Transform)[]
            {
                ("_Body", guy._Body), ("_ArmLeft", guy._ShoulderLeftIK._Target), ("_GripLeft", guy._ArmLeftLookAt._Target),
                ("_ArmRight", guy._ShoulderRightIK._Target), ("_GripRight", guy._ArmRightLookAt._Target),
                ("_AnkleLeft", guy._HipLeftIK._Target), ("_ToesLeft", guy._AnkleLeftLookAt._Target),
                ("_AnkleRight", guy._HipRightIK._Target), ("_ToesRight", guy._AnkleRightLookAt._Target),
            };
            // GetField returns null if T has no public field of that name, and the SetValue call
            // would then throw. So T must declare all nine target fields plus _Guy, _AnimationTime
            // and _AnimationDynamics.
            foreach (var (field, rest) in fields) typeof(T).GetField(field).SetValue(pose, Place(field.TrimStart('_'), rest));
            typeof(T).GetField("_Guy").SetValue(pose, guy);
            typeof(T).GetField("_AnimationTime").SetValue(pose, 0.4f);
            typeof(T).GetField("_AnimationDynamics").SetValue(pose, Rise());
            return pose;
        }

        /// <summary>
        /// A drop pose keeps the rest targets unshifted and unturned; the body drops by -15 and the
        /// arms by -10, each following a Bump curve.
        /// </summary>
        static CGuyDrop Drop(string name, CGuy guy, Transform root)
        {
            var drop = Pose<CGuyDrop>(name, guy, root, Vector3.zero, 0);
            drop._BodyDropTime = 0.2f;
            drop._BodyDropAmount = -15;
            drop._BodyDropAnimation = Bump();
            drop._ArmDropAmount = -10;
            drop._ArmDropAnimation = Bump();
            return drop;
        }

        void BuildFace(CGuyFace face)
        {
            Transform f = face.transform;
            // The red head starts inactive and covers the face area at 90 x 90. The eyes, eyebrows
            // and mustache halves sit symmetrically at plus and minus x.
            face._HeadRed = Sprite("HeadRed", f, 0, 0, 90, 90, Color.red);
            face._HeadRed.gameObject.SetActive(false);
            face._EyeLeft = Sprite("EyeLeft", f, -18, 10, 12, 12, Color.black);
            face._EyeRight = Sprite("EyeRight", f, 18, 10, 12, 12, Color.black);
            face._EyebrowLeft = Sprite("EyebrowLeft", f, -18, 26, 20, 4, Color.black).transform;
            face._EyebrowRight = Sprite("EyebrowRight", f, 18, 26, 20, 4, Color.black).transform;
            face._MustacheLeft = Sprite("MustacheLeft", f, -12, -15, 24, 6, Color.black).transform;
            face._MustacheRight = Sprite("MustacheRight", f, 12, -15, 24, 6, Color.black).transform;
            // Each random timer is a min/max pair; for example, winks come every 2 to 5 time
            // units.
            face._IdleWinkRandomTimer = new Vector2(2, 5);
            face._IdlePopRandomTimer = new Vector2(3, 7);
            face._IdleMumbleRandomTimer = new Vector2(4, 8);
            face._WinkTime = 0.25f;
            face._WinkAnimation = Bump();
            face._WinkRange = new Vector2(12, 2);
            face._PopTime = 0.3f;
            face._PopAnimation = Bump();
            face._PopRangeWidth = new Vector2(12, 18);
            face._PopRangeHeight = new Vector2(12, 18);
            face._PopEyebrowRange = new Vector2(0, 6);
            face._MumbleTime = 0.4f;
            face._MumbleAnimation = Curve(0, 0, 0.25f, 1, 0.75f, -1, 1, 0);
            face._MumbleMustacheRange = new Vector2(0, 15);
            face._MustachePumpTime = 0.3f;
            face._MustachePump = Bump();
            face._MustachePumpRange = new Vector2(0, 20);
            face._MustachePumpRandom = new Vector2(0.7f, 1.3f);
        }

        void BuildBrick(CGameLogic logic, Transform root)
        {
            // The brick and the cut object both start at y 250, 500 units above the guy's origin.
            var brickObject = Obj("Brick", root, 0, 250);
            var brick = brickObject.AddComponent<CBrick>();
            brick._Body = Sprite("BrickBody", brickObject.transform, 0, 0, 200, 40, Color.white);
            brick._Range = 260;
            brick._Width = 200;
            brick._Height = 40;
            logic._Brick = brick;

            var cut = Comp<CCut>("Cut", root, 0, 250);
            // The cut effect template lives under the inactive prefab holder, with a thin 6 x 80
            // flash sprite as its child.
            cut._CutEffectPrefab = Obj("CutEffect", _Prefabs.transform);
            Sprite("CutEffectFlash", cut._CutEffectPrefab.transform, 0, 0, 6, 80, Color.white);
            logic._Cut = cut;

            logic._LeftTarget = Obj("LeftTarget", root, -180, -250);
            logic._RightTarget = Obj("RightTarget", root, 190, -250);

            // The brick piece template is half the brick's width (100 of 200), with a glow strip
            // slightly taller than the brick at 44.
            var piece = Comp<CBrickPiece>("BrickPiece", _Prefabs.transform);
            piece._Body = Sprite("PieceBody", piece.transform, 0, 0, 100, 40, Color.white);
            piece._Glow = Sprite("PieceGlow", piece.transform, 0, 0, 10, 44, Color.yellow);
            piece._FlyTime = 0.35f;
            logic._BrickPiecePrefab = piece.gameObject;

            // The line and the score count both start hidden.
            logic._Line = Sprite("Line", root, 0, 250, 4, 120, Color.white).gameObject;
            logic._Line.SetActive(false);
            logic._CountText = Text("Count", root, 0, 450, "0", 60);
            logic._CountText.gameObject.SetActive(false);

            var go = Comp<CGoTextAnimation>("Go", root, 0, 50);
            go._Text = Plane("GoText", go.transform, 0, 0, 300, 150);
            go._Time = 0.6f;
            go._PopAnimation = Pop();
            go._FadeAnimation = Bump();
            go.gameObject.SetActive(false);
            logic._GoText = go;

            var perfect = Comp<CTextAnimation>("Perfect", root, 0, 350);
            perfect._Text = Plane("PerfectText", perfect.transform, 0, 0, 300, 80);
            perfect._Period = 0.5f;
            perfect._FadeAnimation = Bump();
            perfect._PopAnimation = Pop();
            perfect.gameObject.SetActive(false);
            logic._PerfectText = perfect;
        }

        /// <summary>
        /// Callers pass either a plane or a sprite and leave the other null. The logo passes its
        /// plane; the buttons pass their sprites.
        /// </summary>
        CBlopAnimation Blop(string name, Transform root, FUIPlane plane, FUISpriteBase sprite)
        {
            var blop = Comp<CBlopAnimation>(name, root);
            blop._Plane = plane;
            blop._Sprite = sprite;
            blop._Time = 0.3f;
            blop._ScaleAnimation = Pop();
            blop._FadeAnimation = Rise();
            return blop;
        }

        void BuildMenu(CGameLogic logic, Transform root)
        {
            // The logo object sits at the root's origin, and its plane is raised to y 420 inside
            // it.
            var logo = Comp<CLogoTextAnimation>("Logo", root, 0, 0);
            logo._Logo = Plane("LogoPlane", logo.transform, 0, 420, 500, 200);
            logo._FlightTime = 0.5f;
            logo._FlightAnimation = Rise();
            logo._Flight = new Vector2(800, 420);
            logo._FadeTime = 0.3f;
            logic._LogoText = logo;

            var tapToPlay = Comp<CTapToPlayAnimation>("TapToPlay", root, 0, 120);
            tapToPlay._Text = Plane("TapToPlayPlane", tapToPlay.transform, 0, 0, 300, 60);
            tapToPlay._ScaleAnimation = Curve(0, 1, 0.5f, 1.1f, 1, 1);
            tapToPlay._FadeTime = 0.3f;
            tapToPlay._ScaleTime = 1;
            logic._TapToPlay = tapToPlay;

            // The three menu buttons share the bottom row at y -560, spaced 240 apart. Back and
            // Share sit at the top corners. The share button is not kept in a field.
            logic._SettingsButton = Fadeable("SettingsButton", root, -240, -560, logic, "OnSettings", "settings");
            logic._ShopButton = Fadeable("ShopButton", root, 0, -560, logic, "OnShop", "shop");
            logic._LeaderboardsButton = Fadeable("LeaderboardsButton", root, 240, -560, logic, "OnLeaderboards", "leaderboards");
            logic._BackButton = Fadeable("BackButton", root, -270, 580, logic, "OnBack", "back");
            Button("ShareButton", root, 270, 580, logic, "OnShare", "share");

            logic._LogoBlopAnimation = Blop("LogoBlop", root, logo._Logo, null);
            logic._SettingsBlopAnimation = Blop("SettingsBlop", root, null, logic._SettingsButton._Sprite);
            logic._ShopBlopAnimation = Blop("ShopBlop", root, null, logic._ShopButton._Sprite);
            logic._LeaderboardsBlopAnimation = Blop("LeaderboardsBlop", root, null, logic._LeaderboardsButton._Sprite);
        }

        void BuildGameOver(CGameLogic logic, Transform root)
        {
            // The celebration sits at the bottom edge, y -640, and throws confetti upward from
            // there. Its component is disabled, but its object stays active.
            var celebration = Comp<CCelebrationAnimation>("Celebration", root, 0, -640, -20);
            var item = Comp<CCelebrationAnimationItem>("Confetti", _Prefabs.transform);
            item._Sprite = Sprite("ConfettiSprite", item.transform, 0, 0, 16, 10, Color.yellow);
            // The confetti template under the prefab holder is the only entry in the celebration's
            // prefab list.
            celebration._Prefabs.Add(item.gameObject);
            celebration._Gravity = 2000;
            celebration._PositionVariation = new Vector2(-340, 340);
            celebration._SizeVariation = new Vector2(0.6f, 1.4f);
            celebration._PowerVariation = new Vector2(900, 1300);
            celebration._RotationVariation = new Vector2(-360, 360);
            celebration._ItemTime = new Vector2(0.05f, 0.15f);
            celebration._ThrowAnimation = Bump();
            celebration._FireworksTime = new Vector2(1, 2);
            celebration._LastItemTime = 1.5f;
            celebration._FirstFireworksTime = 0.5f;
            celebration._FadeTime = 0.3f;
            celebration.enabled = false;

            var over = Comp<CGameOverAnimation>("GameOver", root, 0, 0, -30);
            Transform o = over.transform;
            over._Celebration = celebration;
            // The fade sits at local z 20, behind the game-over object's other children, which are
            // at z 0 or in front of it.
            over._Fade = Sprite("GameOverFade", o, 0, 0, 720, 1280, Color.black);
            over._Fade.transform.localPosition = new Vector3(0, 0, 20);
            over._ScoreImage = Plane("ScoreImage", o, 0, 380, 400, 120);
            over._NewBestImage = Plane("NewBestImage", o, 0, 380, 400, 120);
            over._Circle = Sprite("Circle", o, 0, 80, 300, 300, Color.white).transform;
            // The score texts are children of the circle, so they move with it when it flies in.
            over._Score = Text("Score", over._Circle, 0, 40, "0", 80);
            over._BestScoreLabel = Text("BestScoreLabel", over._Circle, -60, -60, "best", 20);
            over._BestScore = Text("BestScore", over._Circle, -60, -100, "0", 30);
            over._SlicesScoreLabel = Text("SlicesScoreLabel", over._Circle, 60, -60, "slices", 20);
            over._SlicesScore = Text("SlicesScore", over._Circle, 60, -100, "0", 30);
            over._TrophyButton = Fadeable("TrophyButton", o, -120, -300, logic, "OnShowLeaderboard", "trophy");
            over._ShareButton = Fadeable("ResultShareButton", o, 120, -300, logic, "OnShare", "share");
            over._DelayTime = 0.3f;
            over._FadeTime = 0.3f;
            over._GameOverTime = 0.4f;
            over._CircleFlightTime = 0.4f;
            over._ScorePopTime = 0.3f;
            over._CircleFlightDelay = 0.1f;
            over._GameOverPopAnimation = Pop();
            over._GameOverFadeAnimation = Rise();
            over._CircleFlightAnimation = Rise();
            over._ScorePopAnimation = Pop();
            // The game-over object starts inactive, and the game logic holds the reference.
            over.gameObject.SetActive(false);
            logic._GameOverText = over;
        }

        CStringAnimation StringTo(string name, Transform parent, float x, Component widget)
        {
            // The string's top is anchored at y 700, above the screen's top edge at 640. Its
            // sprite is 1 unit high, with its top anchored at the top.
            var str = Comp<CStringAnimation>(name, parent, x, 700);
            str._String = Sprite(name + "Line", str.transform, 0, 0, 4, 1, Color.white);
            str._String._Anchor = EAnchor.TOP;
            // The widget is moved under the string, 420 units below its top, which puts it at y
            // 280. Its collider is turned off, so the widget cannot be clicked until something
            // turns it back on.
            widget.transform.SetParent(str.transform, false);
            widget.transform.localPosition = new Vector3(0, -420, -10);
            widget.GetComponent<Collider2D>().enabled = false;
            str._Widget = widget.gameObject;
            str._Period = 3;
            str._DropPeriod = 0.5f;
            str._PullPeriod = 0.3f;
            str._Amplitude = 3;
            str._DropAnimation = Curve(0, 0, 0.7f, 1.1f, 1, 1);
            return str;
        }

        void BuildSettings(CGameLogic logic, Transform root)
        {
            var settings = Comp<CSettingsAnimation>("Settings", root);
            Transform s = settings.transform;
            settings._Text = Plane("SettingsTitle", s, 0, 900, 400, 100);
            settings._PeriodVisible = 0.4f;
            settings._PeriodInvisible = 0.3f;
            settings._FlightAnimation = Rise();
            settings._Flight = new Vector2(900, 480);
            // Both checkboxes start at 0, 0; StringTo moves them right away.
            logic._SFXCheckBox = Checkbox("SFXCheckbox", s, 0, 0, logic, "OnSFX", "sfx");
            logic._MusicCheckBox = Checkbox("MusicCheckbox", s, 0, 0, logic, "OnMusic", "music");
            // The four strings hang at x -255, -85, 85 and 255, 170 units apart.
            settings._SoundString = StringTo("SoundString", s, -255, logic._SFXCheckBox);
            settings._MusicString = StringTo("MusicString", s, -85, logic._MusicCheckBox);
            settings._RateString = StringTo("RateString", s, 85, Button("RateButton", s, 0, 0, logic, "OnRate", "rate"));
            settings._MailString = StringTo("MailString", s, 255, Button("SupportButton", s, 0, 0, logic, "OnSupport", "support"));
            logic._Settings = settings;
        }

        /// <summary>
        /// The name text and picture sprite are also added to the item's label and sprite lists.
        /// </summary>
        CShopItem ShopItem(string name, Transform parent, string title)
        {
            var item = Comp<CShopItem>(name, parent);
            item._FadeTime = 0.2f;
            item._Name = Text(name + "Name", item.transform, 0, 200, title, 40);
            item._Labels.Add(item._Name);
            item._Sprites.Add(Sprite(name + "Picture", item.transform, 0, 60, 160, 160, Color.white));
            return item;
        }

        CShopItem PurchaseItem(string name, Transform parent, string title, Component shop, string method)
        {
            var item = ShopItem(name, parent, title);
            // The unlock text starts empty. The buy button calls the shop method named by the
            // caller, not a method on the item.
            item._Unlock = Text(name + "Unlock", item.transform, 0, -80, "", 30);
            item._Labels.Add(item._Unlock);
            item._UnlockButton = Fadeable(name + "BuyButton", item.transform, 0, -160, shop, method, "buy");
            item._Buttons.Add(item._UnlockButton);
            item._LockedColor = Color.white;
            item._UnlockedColor = Color.gray;
            return item;
        }

        CShopItem RequirementItem(string name, Transform parent, string title, string id, float score, float slices, float perfects, GameObject wear)
        {
            var item = ShopItem(name, parent, title);
            item._ID = id;
            item._Requirements = Text(name + "Requirements", item.transform, 0, -80, "", 20);
            item._Labels.Add(item._Requirements);
            // The equip button calls OnEquip on the item itself, not on the shop.
            item._EquipButton = Fadeable(name + "EquipButton", item.transform, 0, -160, item, "OnEquip", "equip");
            item._Buttons.Add(item._EquipButton);
            item._AvailableColor = Color.white;
            item._UnavailableColor = Color.gray;
            item._BestScoreNeeded = score;
            item._SlicesNeeded = slices;
            item._PerfectsComboNeeded = perfects;
            // The wear object is registered with the item and hidden until something shows it.
            item._Objects.Add(wear);
            wear.SetActive(false);
            return item;
        }

        void BuildShop(CGameLogic logic, Transform root)
        {
            var shop = Comp<CShopAnimation>("Shop", root);
            Transform s = shop.transform;
            shop._Text = Plane("ShopTitle", s, 0, 900, 400, 100);
            shop._InfoLabel = Text("ShopInfo", s, 0, 380, "", 20);
            shop._ScrollArea = Obj("ShopScrollArea", s);
            // The restore button is a child of the scroll area, not of an item.
            Button("RestoreButton", shop._ScrollArea.transform, 0, -330, shop, "OnRestorePurchases", "restore");
            shop._PeriodVisible = 0.4f;
            shop._PeriodInvisible = 0.3f;
            shop._FlightAnimation = Rise();
            shop._Flight = new Vector2(900, 480);
            shop._PrevButton = Fadeable("ShopPrevButton", s, -290, 60, shop, "OnPrev", "<");
            shop._NextButton = Fadeable("ShopNextButton", s, 290, 60, shop, "OnNext", ">");

            var items = Obj("ShopItems", s, 0, 60);
            Transform face = logic._Guy._Face.transform, body = logic._Guy._Body;
            // The two purchase items come first in the list, followed by the three requirement
            // items.
            shop._Items.Add(PurchaseItem("RemoveAds", items.transform, "no ads", shop, "OnRemoveAds"));
            var unlockAll = PurchaseItem("UnlockAll", items.transform, "unlock all", shop, "OnUnlockAll");
            unlockAll._UnlockAll = true;
            shop._Items.Add(unlockAll);
            // The wear sprites are children of the guy's face or body, so they move with the rig.
            // The numbers are best score, slices and perfects combo: for example, the shades need
            // 25, 0 and 5.
            shop._Items.Add(RequirementItem("Headband", items.transform, "headband", "item.headband", 10, 50, 0, Sprite("HeadbandWear", face, 0, 35, 90, 12, Color.red).gameObject));
            shop._Items.Add(RequirementItem("Shades", items.transform, "shades", "item.shades", 25, 0, 5, Sprite("ShadesWear", face, 0, 10, 70, 14, Color.black).gameObject));
            shop._Items.Add(RequirementItem("Belt", items.transform, "belt", "item.belt", 50, 500, 0, Sprite("BeltWear", body, 0, -60, 130, 16, Color.yellow).gameObject));
            logic._Shop = shop;
        }

        void BuildLeaderboards(CGameLogic logic, Transform root)
        {
            var boards = Comp<CLeaderboardsAnimation>("Leaderboards", root);
            Transform b = boards.transform;
            // The animation handle sits at z -5, in front of the other leaderboard parts.
            boards._AnimationHandle = Obj("LeaderboardsHandle", b, 0, 0, -5);
            Transform h = boards._AnimationHandle.transform;
            boards._TextsHandle = Obj("LeaderboardsTexts", b, 0, 900);
            Text("WeeklyTitle", boards._TextsHandle.transform, 0, 0, "this week", 40);
            // The two pages are 720 units apart, one screen width, matching _ItemDistance and the
            // hall of fame's x of 720.
            Text("HallOfFameTitle", boards._TextsHandle.transform, 720, 0, "hall of fame", 40);
            boards._ItemsHandle = Obj("LeaderboardsItems", h);
            boards._ScrollArea = Obj("LeaderboardsScrollArea", b);
            Button("LeaderboardsPrevButton", boards._ScrollArea.transform, -260, -460, boards, "OnPrev", "<");
            Button("LeaderboardsNextButton", boards._ScrollArea.transform, 260, -460, boards, "OnNext", ">");
            boards._Animation = Curve(0, 1, 1, 0);
            boards._PeriodVisible = 0.4f;
            boards._PeriodInvisible = 0.3f;
            boards._FlightAnimation = Rise();
            boards._Flight = new Vector2(900, 480);
            boards._ItemDistance = 720;
            boards._Damping = 0.1f;
            for (int i = 0; i < 2; i++)
            {
                // There is one dot pair per page, at x -20 and 20. Each pair has an active and an
                // inactive dot at the same place.
                boards._ActiveDots.Add(Sprite("DotActive" + i, b, -20 + 40 * i, -540, 16, 16, Color.white).gameObject);
                boards._InactiveDots.Add(Sprite("DotInactive" + i, b, -20 + 40 * i, -540, 16, 16, Color.gray).gameObject);
            }

            var board = Comp<CLeaderboard>("Weekly", boards._ItemsHandle.transform);
            board._PlayerColor = Color.yellow;
            board._ItemsHandle = Obj("WeeklyRows", board.transform, 0, 380);
            // The row template lives under the prefab holder. The last-week row is placed directly
            // at y -350.
            board._RowPrefab = LeaderboardRow("WeeklyRow", _Prefabs.transform).gameObject;
            board._RowHeight = 44;
            board._Countdown = Text("Countdown", board.transform, 0, 420, "", 20);
            board._LastWeekLabel = Text("LastWeekLabel", board.transform, 0, -300, "last week", 24);
            board._LastWeekRow = LeaderboardRow("LastWeekRow", board.transform);
            board._LastWeekRow.transform.localPosition = new Vector3(0, -350, 0);
            // The "haven't played" text shares the last-week row's position at y -350.
            board._HaventPlayed = Text("HaventPlayed", board.transform, 0, -350, "you haven't played", 24).gameObject;
            boards._Leaderboard = board;

            var hof = Comp<CHallOfFame>("HallOfFame", boards._ItemsHandle.transform, 720, 0);
            hof._ItemsHandle = Obj("HallOfFameGroups", hof.transform, 0, 380);
            hof._EmptyLabel = Text("HallOfFameEmpty", hof.transform, 0, 200, "nobody yet", 24).gameObject;
            hof._RowHeight = 40;
            hof._GroupHeight = 60;
            // The group and row templates live under the prefab holder. A group's rows start 40
            // units below its name.
            var group = Comp<CHallOfFameGroup>("HallOfFameGroup", _Prefabs.transform);
            group._Name = Text("GroupName", group.transform, -150, 0, "", 26);
            group._Best = Text("GroupBest", group.transform, 200, 0, "best", 20);
            group._ItemsHandle = Obj("GroupRows", group.transform, 0, -40);
            hof._GroupPrefab = group.gameObject;
            var row = Comp<CHallOfFameRow>("HallOfFameRow", _Prefabs.transform);
            row._Name = Text("RowName", row.transform, -100, 0, "", 22);
            row._Score = Text("RowScore", row.transform, 200, 0, "", 22);
            hof._RowPrefab = row.gameObject;
            boards._HallOfFame = hof;
            logic._Leaderboards = boards;
        }

        CLeaderboardRow LeaderboardRow(string name, Transform parent)
        {
            var row = Comp<CLeaderboardRow>(name, parent);
            row._Rank = Text(name + "Rank", row.transform, -250, 0, "", 22);
            row._Name = Text(name + "Name", row.transform, -20, 0, "", 22);
            row._Score = Text(name + "Score", row.transform, 250, 0, "", 22);
            return row;
        }

        void BuildNotification(CGameLogic logic, Transform root)
        {
            // The notification sits near the top, at y 560 and z -40, in front of the other UI.
            var notification = Comp<CNotification>("Notification", root, 0, 560, -40);
            Transform n = notification.transform;
            notification._Handle = Obj("NotificationHandle", n);
            var label = Comp<FUILabel>("NotificationLabel", notification._Handle.transform);
            label._TextMesh = Text("NotificationText", label.transform, 0, 0, "", 20);
            // The label wraps its text at a width of 500.
            label._Mode = FUILabel.EMode.WRAP;
            label._Width = 500;
            notification._Text = label;
            Button("NotificationEquipButton", notification._Handle.transform, -100, -60, notification, "OnEquip", "equip");
            Button("NotificationHideButton", notification._Handle.transform, 100, -60, notification, "OnHide", "hide");
            notification._Range = 200;
            notification._ShowAnimation = Rise();
            notification._AnimationTime = 0.3f;
            notification._ShowTime = 6;
            logic._Notification = notification;
        }

        /// <summary>The Adligator example scene: ALExample's on-screen buttons and a turning ALRotate object.</summary>
        public static Scene BuildAdligatorExample()
        {
            // Only Root and Camera are set here. Logic stays null, and _Atlas, _Font and _Prefabs
            // stay unset because no helper that reads them is called.
            var scene = new Scene { Root = new GameObject("AdligatorExample") };
            scene.Root.SetActive(false);
            var cameraObject = Obj("Camera", scene.Root.transform, 0, 0, -1000);
            cameraObject.tag = "MainCamera";
            scene.Camera = cameraObject.AddComponent<Camera>();
            // An orthographic size of 640 is half the height, so the view is 1280 units tall,
            // matching the screen's pixel height.
            scene.Camera.orthographicSize = 640;
            Comp<ALExample>("ALExample", scene.Root.transform);
            Comp<ALRotate>("Cube", scene.Root.transform);
            return scene;
        }
    }
}
