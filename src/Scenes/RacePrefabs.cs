/*
 * Registers a builder delegate for each resource path, so that loading riders, track pieces,
 * guiders, traffic cars, coin lines, finish lines and power-ups yields objects built in code.
 * Builders call each other through Load: the traffic guider loads "Race/Car" and each coin pivot
 * loads "Race/CoinLine", so they depend on Register having run. The three track pieces refer to
 * one another, so they are built together and cached in a static dictionary, then rebuilt once the
 * cached start piece has been destroyed. Positions across the road come from LaneX and
 * GameConstants.LaneWidth, and every piece runs along +z for PieceLength.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race's prefabs, registered for Resources.Load: the riders ("Characters/<prefabName>"), the
/// track pieces ("TrackPieces/<name>"), and the guiders, traffic car, coins, power-ups and finish
/// lines that the race scene's fields and the pieces refer to ("Race/<name>").
/// </summary>
public static class RacePrefabs {

	/// The four bikes, in UnlockedCharacterPopup's order; each is "Characters/<prefabName>".
	public static readonly string[] Bikes = { "Average_Joe", "Biker", "Cop", "Japa Girl" };
	/// <summary>
	/// Both arrays are indexed like Bikes and must keep its length of four. Average_Joe gets max
	/// speed 30 and acceleration 3, while "Japa Girl" gets 40 and 5.
	/// </summary>
	static readonly float[] bikeMaxSpeed = { 30f, 33f, 36f, 40f };
	static readonly float[] bikeAcceleration = { 3f, 3.5f, 4f, 5f };

	/// The track pieces the world files name in initialtrack.
	public static readonly string[] Pieces = { "Start", "Straight", "Fork" };

	/// The power-ups PowerUpManager hands out.
	public static readonly string[] PowerUps = { "Race/PowerUpMagnet", "Race/PowerUpEnergyDrink", "Race/PowerUpSpeedBoost", "Race/PowerUpShield" };

	/// Clip names the scripts play on a rider.
	public const string ClipRide = "ride", ClipLeft = "turn_left", ClipRight = "turn_right", ClipJump = "jump",
		ClipLanding = "jump_landing", ClipSlide = "slide", ClipDeath = "death";

	/// <summary>
	/// PieceLength sets both the z of each ending point and the length of each road box. The track
	/// cache starts null.
	/// </summary>
	const float PieceLength = 100f;
	static Dictionary<string, GameObject> track;

	static float W { get { return GameConstants.LaneWidth; } }

	/// Centre of lane n across the road (lanes -3..2 on a six-lane road).
	public static float LaneX(int lane) {
		return (lane + 0.5f) * W;
	}

	public static void Register() {
		foreach (string bike in Bikes) {
			// Each delegate captures its own local copy; under older C# rules a captured foreach
			// variable is shared by all iterations and would leave every delegate with the last
			// name.
			string name = bike;
			Resources.Register("Characters/" + name, delegate { return Rider(name); });
		}
		foreach (string piece in Pieces) {
			string name = piece;
			Resources.Register("TrackPieces/" + name, delegate { return Track(name); });
		}
		Resources.Register("Race/PlayerGuider", delegate { return Guider("PlayerGuider", true); });
		Resources.Register("Race/TrafficGuider", delegate { return Guider("TrafficGuider", false); });
		Resources.Register("Race/Car", Car);
		Resources.Register("Race/CoinLine", CoinLine);
		// The trailing number is the lane count, which sets the trigger width: 6 W and 3 W.
		Resources.Register("Race/FinishLine6", delegate { return FinishLine("FinishLine6", 6); });
		Resources.Register("Race/FinishLine3", delegate { return FinishLine("FinishLine3", 3); });
		// The paths come from PowerUps by index, so that array's order must match these lines.
		// Values: magnet 10, energy drink invincibility 8, speed boost 10, shield 1.
		Resources.Register(PowerUps[0], delegate { return PowerUp("PowerUpMagnet", "coinMagnet", 10f); });
		Resources.Register(PowerUps[1], delegate { return PowerUp("PowerUpEnergyDrink", "invincibility", 8f); });
		Resources.Register(PowerUps[2], delegate { return PowerUp("PowerUpSpeedBoost", "speedBoost", 10f); });
		Resources.Register(PowerUps[3], delegate { return PowerUp("PowerUpShield", "shield", 1f); });
	}

	public static GameObject Load(string path) {
		// The cast throws if the path yields something other than a GameObject.
		return (GameObject)Resources.Load(path);
	}

	// ---------------------------------------------------------------- blank art

	/// An Animation naming its blank clips; the first is the default clip.
	public static Animation Anim(GameObject go, params string[] clips) {
		Animation anim = go.AddComponent<Animation>();
		anim.clipNames = clips;
		return anim;
	}

	public static Material Mat(string name) {
		// Each material uses the "Diffuse" shader and is named so it can be told apart.
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	public static AudioClip Sound(string name) {
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	/// <summary>
	/// The trigger flag separates pickups and zones (true) from solid bodies such as riders, cars,
	/// roads and obstacles (false).
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static Renderer Render(GameObject go, Material material) {
		Renderer r = go.AddComponent<MeshRenderer>();
		r.material = material;
		return r;
	}

	// ---------------------------------------------------------------- riders

	static GameObject Rider(string name) {
		// A name missing from Bikes gives index -1, and the speed lookups below then throw
		// IndexOutOfRangeException.
		int index = System.Array.IndexOf(Bikes, name);
		GameObject go = SceneKit.Obj(name, null);
		// The body box is 1.6 high, centred at 0.8, so its bottom rests at y = 0.
		Box(go, new Vector3(0, 0.8f, 0), new Vector3(1f, 1.6f, 2f), false);
		go.AddComponent<Rigidbody>();
		go.AddComponent<AudioSource>();
		Player p = go.AddComponent<Player>();
		// Every rider starts at speed 8, whatever its bike, and only the maximum speed and
		// acceleration differ per bike.
		p.speed = 8f;
		p.maxSpeed = bikeMaxSpeed[index];
		p.acceleration = bikeAcceleration[index];
		p.engine_low = Sound("engine_low");
		p.jumpLandingSound = Sound("jump_landing");
		p.slideSound = Sound("slide");
		p.standardAnimClipName = ClipRide;
		p.moveLeftAnimClipName = ClipLeft;
		p.moveRightAnimClipName = ClipRight;
		p.jumpAnimClipName = ClipJump;
		p.jumpLandingAnimClipName = ClipLanding;
		p.slideAnimClipName = ClipSlide;
		p.deathAnimClipName = ClipDeath;

		GameObject model = SceneKit.Obj("Model", go.transform);
		Anim(model, ClipRide, ClipLeft, ClipRight, ClipJump, ClipLanding, ClipSlide, ClipDeath);
		// Material names follow the bike name, for example "Cop_bike_invulnerability". Both
		// renderers start on the standard materials.
		p.material_bike_standard = Mat(name + "_bike");
		p.material_biker_standard = Mat(name + "_biker");
		p.material_bike_invulnerability = Mat(name + "_bike_invulnerability");
		p.material_biker_invulnerability = Mat(name + "_biker_invulnerability");
		p.renderer_bike = Render(SceneKit.Obj("Bike", model.transform), p.material_bike_standard);
		p.renderer_biker = Render(SceneKit.Obj("Biker", model.transform), p.material_biker_standard);

		p.cameraPivot = SceneKit.Obj("CameraPivot", go.transform).transform;
		// The power-up effect objects are children of the rider. The vacuum effect, turbo and
		// nitro objects each get a ParticleSystem.
		p.power_up_vacuum = SceneKit.Obj("PowerUpVacuum", go.transform);
		p.power_up_vacuum_fx = SceneKit.Obj("PowerUpVacuumFx", go.transform);
		p.power_up_vacuum_fx.AddComponent<ParticleSystem>();
		p.power_up_siren = SceneKit.Obj("PowerUpSiren", go.transform);
		p.power_up_invulnerability = SceneKit.Obj("PowerUpInvulnerability", go.transform);
		p.power_up_turbo = SceneKit.Obj("PowerUpTurbo", go.transform);
		p.power_up_turbo.AddComponent<ParticleSystem>();
		p.power_up_nitro = SceneKit.Obj("PowerUpNitro", go.transform);
		p.power_up_nitro.AddComponent<ParticleSystem>();
		p.jumpParticles = SceneKit.Add<ParticleSystem>("JumpParticles", go.transform);
		p.hitParticles = new ParticleSystem[] { SceneKit.Add<ParticleSystem>("HitParticles", go.transform) };
		return go;
	}

	// ---------------------------------------------------------------- guiders, traffic

	static GameObject Guider(string name, bool isPlayer) {
		GameObject go = SceneKit.Obj(name, null);
		TrackGuider g = go.AddComponent<TrackGuider>();
		g.isPlayer = isPlayer;
		// The direction child sits half a lane to the right of the guider.
		g.direction = SceneKit.Obj("Direction", go.transform, new Vector3(W / 2f, 0, 0)).transform;
		// Only the traffic guider has a runner to spawn, the car loaded from "Race/Car". The
		// player guider gets an empty array.
		g.runnerPrefabs = isPlayer ? new Runner[0] : new Runner[] { Load("Race/Car").GetComponent<Runner>() };
		return go;
	}

	static GameObject Car() {
		GameObject go = SceneKit.Obj("Car", null);
		// The car goes on the "Vehicles" layer, with a solid 1.8 by 1.5 by 4 box resting on the
		// ground.
		go.layer = LayerMask.NameToLayer("Vehicles");
		Box(go, new Vector3(0, 0.75f, 0), new Vector3(1.8f, 1.5f, 4f), false);
		Render(go, Mat("car"));
		go.AddComponent<CarColor>();
		Runner r = go.AddComponent<Runner>();
		// The car runs from speed 6 up to 12, below any rider's maximum of 30 to 40.
		r.speed = 6f;
		r.maxSpeed = 12f;
		r.acceleration = 2f;
		// a rider that runs into the car gets its death animation call
		CollisionSendMessageToCollider crash = go.AddComponent<CollisionSendMessageToCollider>();
		crash.messageToDeliver = "PlayDeathAnimation";
		crash.messageType = CollisionSendMessageToCollider.MessageType.ColliderOnly;
		crash.state = CollisionSendMessageToCollider.TriggerState.enter;
		// The car's model animation lists "crash_spin" first, making it the default.
		Anim(SceneKit.Obj("Model", go.transform), "crash_spin", "crash_flip");
		return go;
	}

	// ---------------------------------------------------------------- collectables

	static Transform Coin(string name, Transform parent) {
		GameObject go = SceneKit.Obj(name, parent);
		// The coin box is a 1.5 cube trigger resting on the ground.
		Box(go, new Vector3(0, 0.75f, 0), new Vector3(1.5f, 1.5f, 1.5f), true);
		go.AddComponent<TriggerCoinCollect>();
		return go.transform;
	}

	static GameObject CoinLine() {
		GameObject go = SceneKit.Obj("CoinLine", null);
		// Coins sit at z 0, 4, 8, 12 and 16 along the line.
		for (int i = 0; i < 5; i++) {
			Coin("Coin" + i, go.transform).localPosition = new Vector3(0, 0, i * 4f);
		}
		return go;
	}

	static GameObject PowerUp(string name, string effect, float value) {
		GameObject go = SceneKit.Obj(name, null);
		Box(go, new Vector3(0, 1, 0), new Vector3(1.5f, 2f, 1.5f), true);
		go.AddComponent<Power>();
		PowerUpGeneric p = go.AddComponent<PowerUpGeneric>();
		// Each array holds one entry only for the effect named; every other array stays empty. For
		// "shield", 1f is cast to the int 1, and a speed boost also gets a 5-second duration.
		p.invincibility = effect == "invincibility" ? new float[] { value } : new float[0];
		p.coinMagnet = effect == "coinMagnet" ? new float[] { value } : new float[0];
		p.speedBoost = effect == "speedBoost" ? new float[] { value } : new float[0];
		p.speedBoostDuration = effect == "speedBoost" ? new float[] { 5f } : new float[0];
		p.shield = effect == "shield" ? new int[] { (int)value } : new int[0];
		return go;
	}

	static GameObject FinishLine(string name, int lanes) {
		GameObject go = SceneKit.Obj(name, null);
		// The trigger spans the given lanes, 4 high and 2 deep: with 6 lanes it is 6 W wide.
		Box(go, new Vector3(0, 2, 0), new Vector3(lanes * W, 4, 2), true);
		go.AddComponent<TriggerFinishLine>();
		return go;
	}

	// ---------------------------------------------------------------- track pieces

	/// The three pieces refer to each other, so they are built together on the first load (again after
	/// Simulation.Reset destroyed them).
	static GameObject Track(string name) {
		// Unity's == treats a destroyed object as null, so a destroyed start piece triggers a
		// rebuild. The dictionary is then replaced, so all three pieces are rebuilt together. Any
		// name other than the three keys throws KeyNotFoundException.
		if (track == null || track["Start"] == null) {
			track = new Dictionary<string, GameObject>();
			TrackPiece start = Straight("Start", true);
			TrackPiece straight = Straight("Straight", false);
			TrackFork fork = Fork();
			TrackPiece[] afterStart = { straight };
			// Straight is listed twice next to Fork in the straight's successors. Both fork ways
			// lead back to straight.
			TrackPiece[] afterStraight = { straight, straight, fork };
			TrackPiece[] afterFork = { straight };
			Connect(start, afterStart);
			Connect(straight, afterStraight);
			Connect(fork, afterFork);
			foreach (TrackPiece way in fork.forkWays) {
				Connect(way, afterFork);
			}
			track["Start"] = start.gameObject;
			track["Straight"] = straight.gameObject;
			track["Fork"] = fork.gameObject;
		}
		return track[name];
	}

	static void Connect(TrackPiece piece, TrackPiece[] next) {
		// All three connection fields share one array instance.
		piece.possibleConnections = next;
		piece.possibleConnections02 = next;
		piece.possibleConnections03 = next;
	}

	static T Piece<T>(string name, Vector3 roadCenter, Vector3 roadSize) where T : TrackPiece {
		GameObject go = SceneKit.Obj(name, null);
		T piece = go.AddComponent<T>();
		// The starting point sits at the piece's origin and the ending point at z = PieceLength.
		// The road box goes on the "Environment" layer.
		piece.startingPoint = SceneKit.Obj("StartingPoint", go.transform).transform;
		piece.endingPoint = SceneKit.Obj("EndingPoint", go.transform, new Vector3(0, 0, PieceLength)).transform;
		GameObject road = SceneKit.Obj("Road", go.transform);
		road.layer = LayerMask.NameToLayer("Environment");
		Box(road, roadCenter, roadSize, false);
		// These empty arrays are defaults, and callers replace the ones they use.
		piece.coinLinePivots = new Transform[0];
		piece.possibleObstacles = new GameObject[0];
		piece.possibleObstacles02 = new GameObject[0];
		piece.possibleObstacles03 = new GameObject[0];
		return piece;
	}

	static Transform[] Waypoints(Transform parent, Vector3[] points) {
		Transform holder = SceneKit.Obj("Waypoints", parent).transform;
		Transform[] result = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++) {
			// Each point is a local position under a "Waypoints" holder, named Waypoint0 and
			// onward.
			result[i] = SceneKit.Obj("Waypoint" + i, holder, points[i]).transform;
		}
		return result;
	}

	static Transform Pivots(string name, Transform parent, int[] lanes, float[] zs) {
		Transform holder = SceneKit.Obj(name, parent).transform;
		// lanes[i] pairs with zs[i], so zs must be at least as long as lanes. The method returns
		// the holder, not its children.
		for (int i = 0; i < lanes.Length; i++) {
			SceneKit.Obj(name + i, holder, new Vector3(LaneX(lanes[i]), 0, zs[i]));
		}
		return holder;
	}

	static GameObject Trigger(string name, Transform parent, float z) {
		GameObject go = SceneKit.Obj(name, parent, new Vector3(0, 0, z));
		// A slab the full six-lane width, 3 high and 1 deep, at the given z.
		Box(go, new Vector3(0, 1.5f, 0), new Vector3(6 * W, 3, 1), true);
		return go;
	}

	static InstantiateObject CoinPivot(Transform parent, int i, int lane, float z) {
		// Each pivot holds the coin line prefab to spawn and sits at the centre of its lane.
		InstantiateObject coins = SceneKit.Add<InstantiateObject>("CoinLine" + i, parent);
		coins.transform.localPosition = new Vector3(LaneX(lane), 0, z);
		coins.objectToInstantiate = Load("Race/CoinLine");
		return coins;
	}

	static GameObject Obstacle(string name, TrackPiece piece, int lane, float z) {
		GameObject go = SceneKit.Obj(name, piece.transform, new Vector3(LaneX(lane), 0, z));
		go.layer = LayerMask.NameToLayer("Obstacle");
		// The obstacle box is 0.8 of a lane wide. The obstacle records its lane and piece and
		// starts inactive.
		Box(go, new Vector3(0, 1, 0), new Vector3(W * 0.8f, 2, 1), false);
		Obstacle o = go.AddComponent<Obstacle>();
		o.lane = lane;
		o.trackPiece = piece;
		go.active = false;
		return go;
	}

	/// A six-lane straight along +z: waypoints every 10, coin lines, power-up pivots, traffic on both
	/// sides, obstacles; the start piece keeps its first stretch clear and holds the time tutorial.
	static TrackPiece Straight(string name, bool isStart) {
		// The road box is centred at y -0.5, so its top is at y = 0, and it is 100 long, centred
		// at z = 50. Waypoints run down the middle at z 5, 15 and so on up to 95.
		TrackPiece piece = Piece<TrackPiece>(name, new Vector3(0, -0.5f, PieceLength / 2), new Vector3(6 * W, 1, PieceLength));
		Transform t = piece.transform;
		Vector3[] points = new Vector3[10];
		for (int i = 0; i < points.Length; i++) {
			points[i] = new Vector3(0, 0, 5 + 10 * i);
		}
		piece.waypoints = Waypoints(t, points);

		List<Transform> coinLines = new List<Transform>();
		// Coin lines sit in lanes 0, 1 and -1, at z 30, 55 and 75.
		coinLines.Add(CoinPivot(t, 0, 0, 30).transform);
		coinLines.Add(CoinPivot(t, 1, 1, 55).transform);
		coinLines.Add(CoinPivot(t, 2, -1, 75).transform);
		piece.coinLinePivots = coinLines.ToArray();
		piece.powerupPivots = Pivots("PowerUps", t, new int[] { -2, 1 }, new float[] { 45, 85 });
		// Forward pivots use the positive lanes 1 and 2, and opposite pivots use the negative
		// lanes -1 to -3, so the two traffic flows use opposite halves of the road.
		piece.forwardPivots = Pivots("Forward", t, new int[] { 1, 2, 1, 2, 1 }, new float[] { 40, 55, 70, 85, 95 });
		piece.oppositePivots = Pivots("Opposite", t, new int[] { -1, -2, -3, -1, -2 }, new float[] { 20, 40, 60, 80, 95 });

		// The start piece returns here, without obstacles, bonus coins or a gate.
		if (isStart) {
			Trigger("TimeTutorial", t, 60).AddComponent<TriggerDistanceTimeTutorial>();
			return piece;
		}

		// The same two barriers, in lane 2 at z 65 and in lane -3 at z 50, serve all three
		// obstacle sets.
		GameObject[] obstacles = { Obstacle("Barrier0", piece, 2, 65), Obstacle("Barrier1", piece, -3, 50) };
		piece.possibleObstacles = obstacles;
		piece.possibleObstacles02 = obstacles;
		piece.possibleObstacles03 = obstacles;

		// a bonus coin line that a trigger further back lays out
		InstantiateObject bonus = CoinPivot(t, 3, -2, 90);
		// The trigger at z 15 sends CreateObject to the pivot at z 90, in lane -2.
		TriggerSendMessage send = Trigger("BonusCoinsTrigger", t, 15).AddComponent<TriggerSendMessage>();
		send.messageReceiver = bonus.gameObject;
		send.messageToDeliver = "CreateObject";
		send.state = TriggerSendMessage.TriggerState.enter;

		// a gate whose bars lift as a rider comes near, and the low tunnel behind it riders slide through
		GameObject gate = SceneKit.Obj("Gate", t, new Vector3(0, 3, 50));
		// The gate hangs at y 3, z 50. Its trigger at z 35 plays "gate_open", the slide tutorial
		// trigger is at z 40, and the slide zone sits under the gate at z 50.
		TriggerPlayAnimation open = Trigger("GateTrigger", t, 35).AddComponent<TriggerPlayAnimation>();
		open.anim = Anim(gate, "gate_idle", "gate_open");
		open.clipName = "gate_open";
		open.state = TriggerPlayAnimation.TriggerState.enter;
		Trigger("SlideTutorial", t, 40).AddComponent<TriggerSlideTutorial>();
		TriggerSendMessageToCollider slide = Trigger("SlideZone", t, 50).AddComponent<TriggerSendMessageToCollider>();
		slide.messageToDeliver = "Slide";
		slide.messageType = TriggerSendMessageToCollider.MessageType.ColliderOnly;
		slide.state = TriggerSendMessageToCollider.TriggerState.enter;
		return piece;
	}

	/// A fork: a trunk, then two ways drifting three lanes left and right; the wide road covers both.
	/// A rider picks a way by running into its chooser on that half of the trunk.
	static TrackFork Fork() {
		// The road is 12 W wide, twice a straight's width, so it covers both ways as they drift
		// out to ±3 W.
		TrackFork fork = Piece<TrackFork>("Fork", new Vector3(0, -0.5f, PieceLength / 2), new Vector3(12 * W, 1, PieceLength));
		Transform t = fork.transform;
		Vector3[] trunk = new Vector3[5];
		for (int i = 0; i < trunk.Length; i++) {
			trunk[i] = new Vector3(0, 0, 5 + 10 * i);
		}
		fork.waypoints = Waypoints(t, trunk);
		// Trunk waypoints stop at z 45; index 3 is the waypoint at z 35.
		fork.lastValidWaypoint = 3;
		fork.forkWays = new TrackPiece[2];
		for (int w = 0; w < 2; w++) {
			float side = w == 0 ? -1 : 1;
			GameObject go = SceneKit.Obj("Way" + w, t);
			TrackPiece way = go.AddComponent<TrackPiece>();
			Vector3[] points = new Vector3[5];
			for (int i = 0; i < points.Length; i++) {
				float z = 55 + 10 * i;
				// x grows from 0 at z 45 to 3 W at z 95: z = 55 gives 0.6 W and z = 95 gives 3 W,
				// on the way's side. This matches the ending point at ±3 W.
				points[i] = new Vector3(side * 3 * W * (z - 45) / 50, 0, z);
			}
			way.waypoints = Waypoints(go.transform, points);
			way.endingPoint = SceneKit.Obj("EndingPoint", go.transform, new Vector3(side * 3 * W, 0, PieceLength)).transform;
			// The ways get no starting point, coin lines or obstacles; their connections are set
			// by Track.
			way.coinLinePivots = new Transform[0];
			way.possibleObstacles = new GameObject[0];
			way.possibleObstacles02 = new GameObject[0];
			way.possibleObstacles03 = new GameObject[0];
			// Each chooser is centred 1.5 W off centre and is 3 W wide, so it spans x = 0 to ±3 W,
			// that way's half of the six-lane trunk, at z 20.
			GameObject chooser = SceneKit.Obj("Chooser", go.transform, new Vector3(side * 1.5f * W, 0, 20));
			Box(chooser, new Vector3(0, 1.5f, 0), new Vector3(3 * W, 3, 2), false);
			TriggerChooseForkway choose = chooser.AddComponent<TriggerChooseForkway>();
			choose.trackFork = fork;
			choose.way = w;
			fork.forkWays[w] = way;
		}
		return fork;
	}
}
