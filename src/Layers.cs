/// <summary>
/// Looks up named Unity layers once, on first use, and hands out their indices and bit masks
/// through static properties. Every property calls Start when nothing has been looked up yet. Start
/// sets its flag first and then builds one LayerHelper per layer name, so later calls do no work.
/// AllCollisionMask combines the Collision and ArmBlocker layers into one mask.
/// </summary>
public static class Layers
{
	static LayerHelper _default;
	static LayerHelper brain;
	static LayerHelper sticker;
	static LayerHelper slot;
	static LayerHelper grabAction;
	static LayerHelper swing;
	static LayerHelper enemy;
	static LayerHelper armBlocker;
	static LayerHelper noCollision;
	static LayerHelper physicCollision;
	static LayerHelper player;
	
    static bool started = false;

    public class LayerHelper
    {
        public string Name { get; private set; }
        public int Index { get; private set; }

        public LayerHelper(string name)
        {
            Name = name;
            // NameToLayer gives -1 for a layer name that is not defined in the project settings.
            Index = UnityEngine.LayerMask.NameToLayer(Name);
        }

        public int Mask
        {
            get {
				// A layer index of 8 gives 256. C# uses only the low five bits of the shift count,
				// so an index of -1 gives 1 << 31.
				return 1 << Index;
            }
        }
    }

    public static LayerHelper Default {
        get {
            if (!started)
                Start();
            return _default;
        }
    }
    public static LayerHelper Brain {
        get {
            if (!started)
                Start();
            return brain;
        }
    }
    public static LayerHelper Sticker {
        get {
            if (!started)
                Start();
            return sticker;
        }
    }
    public static LayerHelper Slot {
        get {
            if (!started)
                Start();
            return slot;
        }
    }
	public static LayerHelper GrabAction {
		get {
			if (!started)
				Start();
			return grabAction;
		}
	}

	public static LayerHelper Swing {
        get {
            if (!started)
                Start();
            return swing;
        }
    }

    public static LayerHelper Enemy {
        get {
            if (!started)
                Start();
            return enemy;
        }
    }
	
	public static LayerHelper ArmBlocker {
        get {
            if (!started)
                Start();
            return armBlocker;
        }
    }
	
	public static LayerHelper PhysicCollision {
        get {
            if (!started)
                Start();
            return physicCollision;
        }
    }
	
	public static int AllCollisionMask {
        get {
            if (!started)
                Start();
			// For example, Collision at 9 and ArmBlocker at 10 give 512 | 1024 = 1536, which can
			// be passed to raycasts as a layer mask.
			return physicCollision.Mask | armBlocker.Mask;
        }
    }
	
	public static LayerHelper NoCollision {
        get {
            if (!started)
                Start();
            return noCollision;
        }
    }

    public static LayerHelper Player {
        get {
            if (!started)
                Start();
            return player;
        }
    }

    public static void Start()
    {
        if (started)
            return;
        started = true;

        _default = new LayerHelper("Default");
        brain = new LayerHelper("Brain");
        // Property names and layer names differ here: Sticker maps to "Stickable", Slot to
        // "StickableSlot", Swing to "SwingAction" and PhysicCollision to "Collision".
        sticker = new LayerHelper("Stickable");
        slot = new LayerHelper("StickableSlot");
		grabAction = new LayerHelper("GrabAction");
        swing = new LayerHelper("SwingAction");
        enemy = new LayerHelper("Enemy");
        player = new LayerHelper("Player");
        armBlocker = new LayerHelper("ArmBlocker");
        noCollision = new LayerHelper("NoCollision");
        physicCollision = new LayerHelper("Collision");
    }
}
