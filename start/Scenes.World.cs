// Scene 1 (game): the world. The road runs along +x; lanes are 4 apart in z (lane 1 at z 0);
// cars are 4 long. Cars, road pieces and the player's cars are prefabs.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static partial class Scenes
    {
        /// <summary>
        /// Length of one road piece along x. Each piece puts its NextPosition child this far ahead,
        /// and the Blocks anchor sits half of it (20) behind the road's origin.
        /// </summary>
        public const float PieceLength = 40;
        /// <summary>
        /// The index t is shared by the town pages, TrafficAssets.GetTowns()[t], townMissions[t]
        /// and TownManager.towns[t], so all of them must keep this order.
        /// </summary>
        static readonly string[] townNames = { "Green", "White", "Yellow", "Wrong", "Double", "Holiday", "Factory", "Contrast" };
        // The missions of each town, as many as NewTownSelector counts; towns 3 and 4 repeat one piece.
        static readonly int[] townMissions = { 7, 9, 8, 1, 1, 6, 6, 6 };

        /// <summary>
        /// Builds the town chooser on the town menu and the tap-to-start strip on the main menu.
        /// The selector's play button raises onPlayButtonPress, whose persistent listener restarts
        /// the game through MenuManager.
        /// </summary>
        static void BuildTownMenu(NavigationManager nav)
        {
            Transform town = nav.townMenu.transform;
            GameObject list = Ui("TownList", town);
            NewTownSelector selector = Add<NewTownSelector>(list);
            SaneHorizontalSnap snap = Add<SaneHorizontalSnap>(list);
            // The content is set before any page exists, and the pages are parented to it in
            // townNames order, so a page's child index equals its town index.
            snap.content = (RectTransform)Ui("Pages", list.transform).transform;
            for (int t = 0; t < townNames.Length; t++) {
                GameObject page = Ui(townNames[t] + "Town", snap.content);
                ((RectTransform)page.transform).anchoredPosition = new Vector2(t * snap.pageWidth, 0);
                // GetTowns() must return at least as many towns as townNames holds, or index t
                // throws here.
                Label("TownName", page.transform, TrafficAssets.GetTowns()[t].Description);
            }
            // Child 3 is the "Wrong" page and child 4 the "Double" page, so these two buttons land
            // on those towns' pages; reordering townNames moves them.
            Btn("PlayWrongTurn", snap.content.GetChild(3), selector, "PlayWrongTurn");
            Btn("PlayTwoWay", snap.content.GetChild(4), selector, "PlayTwoWay");
            Btn("ScrollLeft", town, snap, "ScrollLeft");
            Btn("ScrollRight", town, snap, "ScrollRight");
            // The play button for the selected page sits on the town menu itself, not on any page.
            selector.playButton = Btn("PlayTown", town, selector, "PlaySelected").gameObject;
            selector.missionCount = Label("MissionCount", town);
            // A new event is created first so the persistent listener on the next line has an
            // event to attach to.
            selector.onPlayButtonPress = new UnityEngine.Events.UnityEvent();
            selector.onPlayButtonPress.AddPersistentListener(menu.GetComponent<MenuManager>(), "RestartGame");
            GameObject tapToStart = Ui("TapToStart", nav.mainMenu.transform);
            Label("TapText", tapToStart.transform, "TAP TO START");
            Add<TapToStartMover>(tapToStart).moveLeftTo = -300;
        }

        /// <summary>
        /// Builds the running game in the order its fields need. PlayerCreator's start point must
        /// exist before ScoreManager copies it, and the road must exist before WeatherManager is
        /// given it.
        /// </summary>
        static void BuildWorld(NavigationManager nav)
        {
            BuildTownMenu(nav);
            BuildPlayerCars();
            GameObject creator = Obj("PlayerCreator");
            PlayerCreator pc = Add<PlayerCreator>(creator);
            pc.startPostion = Obj("StartPosition", creator.transform).transform;
            // The three arrays run in step, three entries each, so one index reads accel, brake
            // and speed together; index 2 gives 0.4, 0.5 and 16.
            pc.accelArr = new float[] { 0.2f, 0.3f, 0.4f };
            pc.brakeArr = new float[] { 0.3f, 0.4f, 0.5f };
            pc.speedArr = new float[] { 12, 14, 16 };

            // The camera is created at the same point later given as preStartPos, so it begins in
            // its pre-start pose.
            GameObject cam = Obj("Main Camera", null, new Vector3(-6, 6, -12));
            cam.tag = "MainCamera";
            Add<Camera>(cam);
            CameraDampFollow follow = Add<CameraDampFollow>(cam);
            follow.smoothTime = 0.3f;
            follow.preStartPos = new Vector3(-6, 6, -12);
            // There are three play poses: normal, wrong turn (yaw -90, looking along the road) and
            // double town. Only the last two get a rotation here.
            follow.playPosNormal = new Vector3(6, 10, -10);
            follow.playPosWrongTurn = new Vector3(-8, 10, 0);
            follow.playRotationWrongTurn = new Vector3(30, -90, 0);
            follow.playPosDoubleTown = new Vector3(6, 12, -14);
            follow.playRotationDoubleTown = new Vector3(35, 0, 0);
            follow.rotationSpeed = 1;
            CameraShake shake = Add<CameraShake>(cam);
            shake.duration = 0.5f;
            shake.magnitude = 0.4f;

            ScoreManager score = Add<ScoreManager>(Obj("ScoreManager"));
            score.odometr = nav.odometr.GetComponent<Odometr>();
            score.scoreDivider = 1;
            // This is the same transform as PlayerCreator's start, so distance is measured from
            // where the player appears.
            score.playerStartPosition = pc.startPostion;
            // The post across the lanes is what the player drives past; it waits off the road until
            // a best distance puts it there.
            score.highScorePost = Obj("HighScorePost", null, new Vector3(-1000, 0, 0));
            // The trigger is 1 deep in x and 12 wide in z, spanning -6 to 6, which covers the
            // three lanes at z 4, 0 and -4.
            Box(score.highScorePost, new Vector3(1, 4, 12), true, "HighScore");
            // The marker object is passed to MakePrefab, and the result is kept as the marker
            // template.
            Add<HighScoreMarker>(Obj("HighScoreMarkers")).highScoreMarker = EngineLoop.MakePrefab(Obj("HighScoreMarker"));

            // BuildRoad returns the Blocks anchor, which becomes the weather manager's road below.
            Transform road = BuildRoad();
            BuildTraffic();

            Add<EngineSoundManager>(Obj("EngineSoundManager"));
            Add<TextRepository>(Obj("TextRepository"));
            Add<AchvManager>(Obj("AchvManager"));
            WeatherManager weather = Add<WeatherManager>(Obj("WeatherManager"));
            weather.road = road;
            nav.weatherManager = weather;

            // The daily slider is made with Ui, not Panel, so IsPanel is false for it.
            GameObject sliderObj = Ui("DailySlider", menuCanvas);
            DailySlider slider = Add<DailySlider>(sliderObj);
            Add<Animator>(sliderObj);
            slider.discrText = Label("Quest", sliderObj.transform);
            slider.buttonText = Label("DailyButtonText", sliderObj.transform, "Daily quest");
            Btn("DailyButton", sliderObj.transform, slider, "SideButtonPress");
            slider.dailyStamps = Ui("Stamps", sliderObj.transform);
            // The day-6 stamp starts inactive, while the stamps and bangs start active.
            slider.day6Stamp = Ui("Day6Stamp", sliderObj.transform, false);
            slider.bangs = Ui("Bangs", sliderObj.transform);
            Add<DailyManager>(Obj("DailyManager")).dailySlider = slider;
        }

        /// <summary>A speech bubble: a hidden canvas with a text and its animator.</summary>
        static Text Bubble(Transform parent, out GameObject canvas)
        {
            // The canvas starts inactive and goes out through the out parameter, so a caller can
            // fill its canvas field in the same statement that takes the returned text.
            canvas = Ui("Speech", parent, false);
            Add<Canvas>(canvas);
            Add<Animator>(canvas);
            return Label("Phrase", canvas.transform);
        }

        /// <summary>
        /// Makes one prefab per name. All three share the body, hit triggers, horn, speech and
        /// death emitter; only RocketCar adds a RocketEngine and only HoverCar a HoverEngine.
        /// </summary>
        static void BuildPlayerCars()
        {
            // One death particle object is shared by the DeathEmitter of all three cars.
            GameObject particle = Obj("DeathParticle");
            Add<MeshRenderer>(particle);
            Add<Rigidbody>(particle);
            EngineLoop.MakePrefab(particle);
            foreach (string name in new[] { "PlayerCar", "RocketCar", "HoverCar" }) {
                GameObject car = Obj(name);
                Box(car, new Vector3(4, 1.5f, 2), false, "Player", 8);
                GameObject model = Obj("Model", car.transform);
                // The model child carries a mesh with only its bounds set. For the hover car, this
                // child is the transform HoverEngine gets, so tilting moves the model and not the
                // body.
                Add<MeshFilter>(model).mesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(2, 1.5f, 4)) };
                PlayerMove move = Add<PlayerMove>(car);
                move.stopLights = Obj("StopLights", car.transform);
                Add<LaneChanger>(car);
                Add<HitManager>(car);
                Add<PlayerControls>(car);
                DeathEmitter emitter = Add<DeathEmitter>(car);
                emitter.deathParticle = particle;
                emitter.particleCount = 10;
                emitter.forceMax = 5;
                HornManager horn = Add<HornManager>(car);
                // The horn box is 12 long in x, three times the car's length of 4.
                horn.boxSize = new Vector3(12, 2, 6);
                // Four thin triggers hug the 4 by 2 body. Back and front sit at x ±2.1, just past
                // the half-length of 2; left and right sit at z ±1.1, just past the half-width of
                // 1. Each hit side is then told apart by its hitPlace.
                HitTrigger(car, HitPlace.Back, new Vector3(-2.1f, 0, 0), new Vector3(0.2f, 1, 1.6f));
                HitTrigger(car, HitPlace.Forward, new Vector3(2.1f, 0, 0), new Vector3(0.2f, 1, 1.6f));
                HitTrigger(car, HitPlace.Left, new Vector3(0, 0, 1.1f), new Vector3(3.6f, 1, 0.2f));
                HitTrigger(car, HitPlace.Right, new Vector3(0, 0, -1.1f), new Vector3(3.6f, 1, 0.2f));
                PlayerSpeech speech = Add<PlayerSpeech>(Obj("PlayerSpeech", car.transform));
                speech.text = Bubble(speech.transform, out speech.canvas);
                if (name == "RocketCar")
                    Add<RocketEngine>(car).rocketParticles = Add<ParticleSystem>(Obj("Flame", car.transform));
                if (name == "HoverCar") {
                    HoverEngine hover = Add<HoverEngine>(car);
                    hover.carModelTranform = model.transform;
                    hover.maxAngleForward = 10;
                    hover.angleAccel = 20;
                    hover.angleDeccel = 20;
                    hover.bobingAmplitude = 0.1f;
                    hover.bobingSpeed = 2;
                }
                // The car becomes a prefab only after all its children and components are in
                // place.
                EngineLoop.MakePrefab(car);
            }
        }

        /// <summary>
        /// Adds a child named "Hit" plus the place, e.g. HitBack. It gets the body's Player tag and
        /// layer 8, and records which side it guards.
        /// </summary>
        static void HitTrigger(GameObject car, HitPlace place, Vector3 position, Vector3 size)
        {
            GameObject go = Obj("Hit" + place, car.transform, position);
            Box(go, size, true, "Player", 8);
            Add<HitTrigger>(go).hitPlace = place;
        }

        /// <summary>
        /// Builds one traffic car prefab. A length over 4 (the truck, 6) caps speed at 9, and the
        /// 4-long sedan at 11. backward marks the wrong-way variants.
        /// </summary>
        static GameObject TrafficCar(string name, float length, bool backward)
        {
            GameObject car = Obj(name);
            Box(car, new Vector3(length, 1.5f, 2), false, "Car", 9);
            Add<DistanceCache>(car);
            CarStateMachine sm = Add<CarStateMachine>(car);
            sm.maxSpeed = length > 4 ? 9 : 11;
            sm.startSpeed = 2;
            sm.accel = 8;
            sm.maxStartDelay = 0.6f;
            sm.startDistance = 3;
            sm.breakDistance = 4.5f;
            sm.stopDistance = 3.5f;
            sm.isWrongWayCar = backward;
            sm.stopLight = Obj("StopLight", car.transform);
            CarSpeech speech = Add<CarSpeech>(car);
            // The bubble hangs directly on the car, while the player's bubble hangs off a
            // PlayerSpeech child.
            speech.text = Bubble(car.transform, out speech.canvas);
            Add<InfoDisplay>(car).stateMachine = sm;
            return EngineLoop.MakePrefab(car);
        }

        static void BuildTraffic()
        {
            CarRepository repository = Add<CarRepository>(Obj("CarRepository"));
            repository.carTypes = new[] { TrafficCar("Sedan", 4, false), TrafficCar("Truck", 6, false) };
            // One weight per carTypes entry, in the same order: 70 for Sedan, 30 for Truck.
            // backwardCarTypes gets no weights here.
            repository.carProbabilities = new[] { 70, 30 };
            repository.backwardCarTypes = new[] { TrafficCar("SedanBack", 4, true), TrafficCar("TruckBack", 6, true) };

            ModeSelector mode = Add<ModeSelector>(Obj("ModeSelector"));
            mode.carLaneCreatorArr = new CarLaneCreator[3];
            // Lane z = 4 - 4i gives 4, 0 and -4 for i = 0, 1, 2, the same z values as the coin
            // rows.
            for (int i = 0; i < 3; i++)
                mode.carLaneCreatorArr[i] = Lane("Lane" + i, 4 - 4 * i);
            mode.carLaneDobuleCreatorArr = new CarLaneCreator[2];
            // The double-town lanes sit at z = -4i, that is 0 and -4.
            for (int i = 0; i < 2; i++)
                mode.carLaneDobuleCreatorArr[i] = Lane("DoubleLane" + i, -4 * i);

            mode.carStall = Obj("CarStall");
            // CarStall and CarStallDouble receive the same six values.
            CarStall stall = Add<CarStall>(mode.carStall);
            stall.spawnDistance = 60;
            stall.minSpawnDistance = 25;
            stall.spawnDistanceCoeff = 0.02f;
            stall.minDistance = 50;
            stall.minDiffTime = 0;
            stall.maxDiffTime = 0.8f;
            mode.carStallDouble = Obj("CarStallDouble");
            CarStallDouble stallDouble = Add<CarStallDouble>(mode.carStallDouble);
            stallDouble.spawnDistance = 60;
            stallDouble.minSpawnDistance = 25;
            stallDouble.spawnDistanceCoeff = 0.02f;
            stallDouble.minDistance = 50;
            stallDouble.minDiffTime = 0;
            stallDouble.maxDiffTime = 0.8f;
            // Both stalls, and the talk trigger below, are left inactive; ModeSelector keeps the
            // references to them.
            mode.carStall.SetActive(false);
            mode.carStallDouble.SetActive(false);

            mode.talkTrigger = Obj("TalkTrigger");
            // The talk trigger uses the same 1 by 4 by 12 box as the high-score post. It has no
            // tag and layer 0.
            Box(mode.talkTrigger, new Vector3(1, 4, 12), true);
            MoveRoadTrigger talk = Add<MoveRoadTrigger>(mode.talkTrigger);
            talk.chance = 100;
            talk.minDistance = 30;
            mode.talkTrigger.SetActive(false);

            // Far enough behind the player that the lanes' own cars (kept 60 around the player) stay.
            GameObject remover = Obj("CarRemover", mode.carStall.transform, new Vector3(-stall.minDistance - 80, 0, 0));
            // The remover's position reads stall.minDistance, so that value has to be set first.
            // The remover ends up at x -50 - 80 = -130 from the stall, and its box, 40 long in z,
            // spans every lane.
            Box(remover, new Vector3(1, 10, 40), true);
            Add<CarRemover>(remover);
        }

        static CarLaneCreator Lane(string name, float z)
        {
            // Each lane is a root object at its z, holding a DistanceMaintainer and the returned
            // CarLaneCreator.
            GameObject lane = Obj(name, null, new Vector3(0, 0, z));
            Add<DistanceMaintainer>(lane);
            // Sixteen cars take about 130 of road: kept within 80 of the player they stay put.
            CarLaneCreator creator = Add<CarLaneCreator>(lane);
            creator.distance = 60;
            return creator;
        }

        /// <summary>A road piece: a child NextPosition where the next piece starts.</summary>
        static GameObject Piece(string name)
        {
            GameObject piece = Obj(name);
            // NextPosition sits at x 40 in the piece's own frame, the point where the following
            // piece is placed.
            Obj("NextPosition", piece.transform, new Vector3(PieceLength, 0, 0));
            Decorate(piece);
            return piece;
        }

        static Transform BuildRoad()
        {
            GameObject road = Obj("Road");
            RoadCreator roadCreator = Add<RoadCreator>(road);
            roadCreator.spawnDistance = 120;
            // The Blocks anchor sits at x -20, half a piece behind the road object.
            roadCreator.baseBlockPos = Obj("Blocks", road.transform, new Vector3(-PieceLength / 2, 0, 0)).transform;
            TownManager towns = Add<TownManager>(road);
            Add<MissionManager>(road);
            // towns.towns has one entry per town name, so its length follows townNames.
            towns.towns = new TownManager.Town[townNames.Length];
            for (int t = 0; t < townNames.Length; t++) {
                TownManager.Town town = towns.towns[t] = new TownManager.Town();
                town.baseBlock = EngineLoop.MakePrefab(BasePiece(townNames[t] + "Base"));
                // Every town has two road prefabs in a fixed order: index 0 is the coin piece,
                // index 1 the car pickup piece.
                town.roadPrefabs = new[] { CoinPiece(townNames[t] + "Road0"), CarPickupPiece(townNames[t] + "Road1") };
                town.missions = new Mission[townMissions[t]];
                for (int m = 0; m < town.missions.Length; m++) {
                    Mission mission = town.missions[m] = new Mission();
                    // Mission m is at placeIndex 4m and pays 50(m+1); mission 2 is at place 8 and
                    // pays 150, with an id such as Green_mission_2.
                    mission.placeIndex = 4 * m;
                    mission.reward = 50 * (m + 1);
                    mission.Disc = "Drive to mission point " + (m + 1);
                    mission.missionId = townNames[t] + "_mission_" + m;
                    // Towns 3 and 4 repeat a plain piece: they count no missions.
                    mission.prefab = town.missions.Length > 1 ? MissionPiece(townNames[t] + "Mission" + m) : EngineLoop.MakePrefab(Piece(townNames[t] + "Repeat"));
                }
            }
            return roadCreator.baseBlockPos;
        }

        /// <summary>A coin or a car to pick up: a trigger in a lane with its pop-up animator.</summary>
        static RewardTrigger Pickup(string name, Transform parent, Vector3 position)
        {
            GameObject go = Obj(name, parent, position);
            // The pickup is a 1 by 2 by 1 trigger with no tag, on layer 0.
            Box(go, new Vector3(1, 2, 1), true);
            RewardTrigger reward = Add<RewardTrigger>(go);
            reward.anim = Add<Animator>(go);
            return reward;
        }

        /// <summary>Rain that flashes lightning, with thunder.</summary>
        static GameObject Rain(Transform parent)
        {
            GameObject rain = Obj("Rain", parent);
            Ligthning lightning = Add<Ligthning>(rain);
            // The light sits on its own child under the rain object; the timings and intensity set
            // below belong to the Ligthning component.
            lightning.light = Add<Light>(Obj("Lightning", rain.transform));
            lightning.timeMin = 3;
            lightning.timeMax = 8;
            lightning.timeApogy = 0.1f;
            lightning.lightIncVelocity = 20;
            lightning.lightDecVelocity = 10;
            lightning.maxIntencity = 3;
            return rain;
        }

        static GameObject Snow(Transform parent)
        {
            GameObject snow = Obj("Snow", parent);
            // The snow object carries only its sound component.
            Add<SnowSoundEnable>(snow);
            return snow;
        }

        /// <summary>The first piece of a town, with a block at the roadside that steps while the game
        /// runs; the white town has its snow, the factory town its rain.</summary>
        static GameObject BasePiece(string name)
        {
            GameObject piece = Piece(name);
            // Only exact names match: "White" and "Factory" from townNames with "Base" added.
            if (name == "WhiteBase")
                Snow(piece.transform);
            if (name == "FactoryBase")
                Rain(piece.transform);
            GameObject block = Obj("MovingBlock", piece.transform, new Vector3(PieceLength / 2, 0, 10));
            // The block sits mid-piece at x 20 and z 10, beyond the outer lane at z 4, turned 90
            // degrees about y.
            block.transform.localRotation = Quaternion.Euler(0, 90, 0);
            Add<BlockMove>(block);
            string[] names = { "Slow", "Fast" };
            // Builds two settings. For i = 0, Slow gets distance -1 to 1 and time 1 to 2; for i =
            // 1, Fast gets -2 to 2 and 0.5 to 1.
            for (int i = 0; i < names.Length; i++) {
                BlockMoveSettings settings = Add<BlockMoveSettings>(block);
                settings.name = names[i];
                settings.minDist = -1 - i;
                settings.maxDist = 1 + i;
                settings.minTime = 1f / (i + 1);
                settings.maxTime = 2f / (i + 1);
            }
            return piece;
        }

        /// <summary>A piece with rows of coins, one row in one lane enabled at random.</summary>
        static GameObject CoinPiece(string name)
        {
            GameObject piece = Piece(name);
            GameObject rows = Obj("CoinRows", piece.transform);
            Add<RandomChildEnabler>(rows);
            for (int lane = 0; lane < 3; lane++) {
                // Rows sit at z 4, 0 and -4, one per lane, each holding five coins at x 10, 14,
                // 18, 22 and 26 inside the 40-long piece.
                GameObject row = Obj("CoinRow" + lane, rows.transform, new Vector3(0, 0, 4 - 4 * lane));
                for (int i = 0; i < 5; i++)
                    Pickup("Coin", row.transform, new Vector3(10 + 4 * i, 0, 0));
                // Every row starts inactive; the RandomChildEnabler on the parent sits over all
                // three rows.
                row.SetActive(false);
            }
            return EngineLoop.MakePrefab(piece);
        }

        /// <summary>A piece with a car to pick up and a secret car that shows by chance while not owned.</summary>
        static GameObject CarPickupPiece(string name)
        {
            GameObject piece = Piece(name);
            // The pickup car sits mid-piece at x 20, in the lane at z 4.
            RewardTrigger car = Pickup("CarPickup", piece.transform, new Vector3(20, 0, 4));
            car.giveCar = true;
            car.car_id = "Car_orange_id";
            SecretCarEnabler secret = Add<SecretCarEnabler>(Obj("Secret", piece.transform));
            secret.car_id = "hammer_id";
            secret.probabilitySantis = 2500;
            // The secret car is parented under Secret at x 30, in the lane at z -4. The trigger
            // and the enabler share one car id, and the car starts inactive.
            RewardTrigger secretCar = Pickup("SecretCar", secret.transform, new Vector3(30, 0, -4));
            secretCar.giveCar = true;
            secretCar.car_id = secret.car_id;
            secret.secretObject = secretCar.gameObject;
            secret.secretObject.SetActive(false);
            return EngineLoop.MakePrefab(piece);
        }

        static GameObject MissionPiece(string name)
        {
            GameObject piece = Piece(name);
            // The mission trigger sits mid-piece and uses the same 12-wide box that spans the
            // lanes.
            GameObject trigger = Obj("MissionTrigger", piece.transform, new Vector3(PieceLength / 2, 0, 0));
            Box(trigger, new Vector3(1, 4, 12), true);
            Add<MissionCompleteTrigger>(trigger).anim = Add<Animator>(trigger);
            // The billboard's two labels receive the mission text and the reward text.
            GameObject board = Ui("Bilboard", piece.transform);
            Bilboard bilboard = Add<Bilboard>(board);
            bilboard.missionText = Label("MissionText", board.transform);
            bilboard.rewardText = Label("MissionReward", board.transform);
            return EngineLoop.MakePrefab(piece);
        }
    }
}
