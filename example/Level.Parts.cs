// The level's parts: the player, the cinema (tickets, snacks, the hall, the bin, the exit), the café, the arcade,
// the customers, the upgrades and the worker, the progression's buy zones, the ads and the x2 zone.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Scene;

public partial class Level
{
    /// <summary>
    /// Builds each area of the level as GameObjects with their components and serialized fields:
    /// the player and camera, the cinema counters, suppliers, hall and bin, the café, the arcade,
    /// the customer prefab and spawner, the upgrades and worker, the buy zones with their plan, the
    /// ads, and the tutorial. The builders pass objects to one another only through the level's
    /// fields, such as Map, Tickets, Worker, Arcade and _moneyPack. Each builder reads fields that
    /// earlier builders filled, so they must run in the order Create calls them. Prefabs are
    /// parented under the inactive _prefabs root, and live objects go in the scene.
    /// </summary>
    static Hands MakeHands(GameObject owner, int max, bool player)
    {
        // The held items gather at this point, 1 up and 0.5 in front of the owner.
        var hold = Make("HoldPosition", owner.transform.position + new Vector3(0, 1, 0.5f), owner.transform);
        // Sits 2.5 above the owner and starts hidden.
        var maxPanel = Make("MaxPanel", owner.transform.position + Vector3.up * 2.5f, owner.transform);
        maxPanel.SetActive(false);
        var hands = owner.Add<Hands>().Set("_maxCount", max).Set("_maxInLine", 5).Set("_lineOffset", 1f)
            .Set("_holdPosition", hold.transform).Set("_maxPanel", maxPanel.transform);
        hands.IsPlayerHands = player;
        return hands;
    }

    /// <summary>
    /// Each hand target sits 1 up and 0.5 in front, 0.3 to either side; customers later reuse these
    /// two targets as the places for cola and popcorn.
    /// </summary>
    static IKControl MakeIK(GameObject owner)
    {
        var ik = owner.Add<IKControl>();
        ik.leftHandObj = Make("LeftHand", owner.transform.position + new Vector3(-0.3f, 1, 0.5f), owner.transform).transform;
        ik.rightHandObj = Make("RightHand", owner.transform.position + new Vector3(0.3f, 1, 0.5f), owner.transform).transform;
        return ik;
    }

    /// <summary>
    /// Needs _canvas, Game and Tutorial, which BuildControllers creates first.
    /// </summary>
    void BuildPlayer()
    {
        var stick = Make("Joystick", Vector3.zero, _canvas);
        Stick = stick.Add<Joystick>();
        var go = Make("Player", Vector3.zero);
        go.tag = "Player";
        go.Add<Rigidbody>().mass = 5;
        // The second argument makes this a solid body rather than a trigger zone.
        var body = go.Box(new Vector3(0.8f, 2, 0.8f), false);
        // A 2-high box centred 1 up spans y 0 to 2, so it rests on the ground.
        body.center = Vector3.up;
        var model = Make("Model", Vector3.zero, go.transform);
        var hoverboard = Make("Hoverboard", Vector3.zero, model.transform);
        var jetpack = Make("Jetpack", Vector3.zero, model.transform);
        hoverboard.SetActive(false); jetpack.SetActive(false);
        // Walking speed is 3, the rewarded speed is 6, and a boost lasts 10.
        var movement = go.Add<PlayerMovement>().Set("_input", Stick).Set("_speed", 3f).Set("_rewardedSpeed", 6f).Set("_rotationSpeed", 10)
            .Set("_boostDuration", 10f).Set("_howerboardModel", hoverboard).Set("_jetpackModel", jetpack).Set("_modelTransform", model.transform);
        var moneyText = Text("MoneyText", _canvas);
        var x2Text = Text("X2Text", _canvas).gameObject;
        // The player starts with 50 money.
        Wallet = go.Add<Wallet>().Set("_moneyText", moneyText).Set("_startMoney", 50);
        Wallet.X2Text = x2Text;
        // GetComponent does not add the component, so a SaveInPrefs must already be on the player
        // by this point, or these assignments fail.
        var save = go.GetComponent<SaveInPrefs>();
        save._saveType = SaveType.Money; save.parameter = "money";
        go.Add<MoneySave>();
        Hands = MakeHands(go, 5, true);
        var ik = MakeIK(go);
        var sign = Make("FloatingImage", Vector3.up * 3, go.transform);
        var floating = sign.Add<OrderSign>().Set("_spriteHodler", sign.Add<SpriteRenderer>());
        sign.Add<Billboard>().Set("_ignoreY", true);
        // Both skins start hidden, and RandomObject is handed both to choose from.
        var skins = new[] { Make("SkinA", Vector3.zero, model.transform), Make("SkinB", Vector3.zero, model.transform) };
        foreach (var skin in skins) skin.SetActive(false);
        model.Add<RandomObject>().Set("skinnedMeshRenderer", skins);
        model.Add<RandomMaterial>().Set("_changeOnStart", true).Set("_renderer", model.Add<MeshRenderer>())
            .Set("_materials", new List<Material> { new Material { name = "Red" }, new Material { name = "Blue" } });
        // Gets one blank sprite per ItemsType name, in the enum's declared order.
        Player = go.Add<Player>().Set("_hands", Hands).Set("_handsIK", ik).Set("wallet", Wallet).Set("movement", movement)
            .Set("_floatingImage", floating).Set("_itemsSprites", System.Enum.GetNames(typeof(ItemsType)).Select(Blank).ToArray());
        Player._character = model.transform;
        Game.Set("_player", Player);
        var counter = Make("ColaCounterText", Vector3.zero, _canvas);
        counter.Add<ResourcesCounter>().Set("_counterText", counter.Add<TMP_Text>()).Set("_counterType", ItemsType.Cola).Set("_playerHands", Hands);

        // The start position equals _offset below, so following keeps the same view of the player,
        // from 10 up and 8 behind.
        var cam = Make("Main Camera", new Vector3(0, 10, -8));
        cam.tag = "MainCamera";
        cam.transform.LookAt(go.transform.position);
        cam.Add<Camera>();
        // The follow target is a child at the player's origin.
        var follow = cam.Add<CameraFollow>().Set("_target", Make("CameraTarget", Vector3.zero, go.transform).transform)
            .Set("_playerTarget", go.transform).Set("_smoothSpeed", 5f).Set("_defineOffsetOnStart", true).Set("_offset", new Vector3(0, 10, -8));
        Tutorial.Set("_player", Player).Set("_camera", follow);
        // The cinema box, 17 by 34 at (0,0,2), covers x -8.5 to 8.5 and z -15 to 19; the café box
        // covers x 9.5 to 15.5 and z -8 to -2.
        Make("CinemaRoom", new Vector3(0, 0, 2)).Box(new Vector3(17, 2, 34)).gameObject.Add<SingleRoomTrigger>().State = CameraState.Forward;
        Make("CafeRoom", new Vector3(12.5f, 0, -5)).Box(new Vector3(6, 2, 6)).gameObject.Add<SingleRoomTrigger>().State = CameraState.Right;
    }

    /// <summary>The tutorial's steps, in order, and the tutorial customer whose tasks finish them.</summary>
    void BuildTutorial(bool tutorial)
    {
        // Each step is parented to its target and floats 3 above it.
        TutorialAction Step(string name, Transform at)
        {
            var step = Make(name, at.position + Vector3.up * 3, at).Add<TutorialAction>();
            step._animatedActivation = true; // the arrow and the camera go to each step in turn
            step.gameObject.SetActive(false); // shown by the tutorial only
            return step;
        }
        // The steps run in list order: ticket, trash pickup, trash bin, upgrade.
        var trashPickUp = Step("TrashPickUpTutorial", Hall.transform);
        var trashBin = Step("TrashBinTutorial", Bin.transform);
        var upgrade = Step("UpgradeTutorial", Upgrades.transform);
        Tutorial.Set("_actions", new List<TutorialAction> { Step("TicketTutorial", Tickets.transform), trashPickUp, trashBin, upgrade })
            .Set("_isTutorialCompleted", !tutorial);
        foreach (var option in Upgrades.UpgradeOptions) // an upgrade bought finishes the upgrade step, the last
            option.BuyButton.GetComponent<Button>().onClick.AddListener(() => { if (upgrade.gameObject.activeSelf && Tutorial.IsTutorialActive()) Tutorial.ForceNewAction(); });
        // The steps and listeners stay in place either way, but the tutorial customer exists only
        // in tutorial mode.
        if (!tutorial) return;
        // Reads Map.ClientSlots, so BuildCustomers must already have run; slot 1 is at (1,0,-12),
        // beside the spawn slot. The clone is made with no parent, so it sits outside the inactive
        // prefab root.
        var customer = Object.Instantiate(_prefabs.GetComponentInChildren<Customer>(true), Map.ClientSlots[1].position, Quaternion.identity);
        customer.name = "TutorialCustomer";
        var orders = customer.GetComponentInChildren<OrdersController>();
        orders.SetData(customer, Map); // as the spawner does
        // Of the prefab's five orders, one per serve type, only the Cinema one is kept.
        orders.Set("_orders", customer.GetComponentsInChildren<Order>(true).Where(o => o.type == ServeType.Cinema).ToArray()); // a ticket, then the film
        // The customer holds the three later steps, so its own actions can finish them.
        customer.Set("IsTutorialCharacter", true).Set("TrashPickUpAction", trashPickUp).Set("TrashbinAction", trashBin).Set("UpgradeAction", upgrade);
        // Hands the tutorial customer to TutorialMapIniter on the tutorial's object.
        Tutorial.gameObject.Add<TutorialMapIniter>().Set("_customer", customer);
    }

    /// <summary>
    /// next names the counter a served customer goes to afterwards: Ticket to Cinema, Cola to
    /// Popcorn, Popcorn to Cinema. For the ticket counter at (5,0,5), the queue points are at z 7,
    /// 8, 9 and 10, the zone is centred at (5,0,3.5), and money appears at (6.5,0,4).
    /// </summary>
    ClientService Counter(string name, Vector3 at, ServeType type, ServeType next, IStack resource, Transform parent)
    {
        var go = Make(name, at, parent);
        var queue = go.Add<QueueController>().Set("_spaceBetween", 1f).Set("_maxCapacity", 4).Set("_canBeOverflowed", false)
            .Set("_points", Points(name + "Point", go.transform, at + new Vector3(0, 0, 2), new Vector3(0, 0, 1), 4));
        var trigger = Zone(name + "Zone", at + new Vector3(0, 0, -1.5f), new Vector3(2, 2, 1.5f), go.transform);
        var visual = Make(name + "Visual", at, go.transform);
        var sign = Make(name + "Sign", at + Vector3.up * 3, go.transform);
        // A resource is required only when one is given, so the ticket counter, built with null,
        // serves without one.
        var service = go.Add<ClientService>().Set("_visual", visual.Add<VisualScale>()).Set("_queue", queue).Set("_serveType", type)
            .Set("_trigger", trigger).Set("_needResourcesToServe", resource != null).Set("_serveResource", resource).Set("_serveDelay", 1f)
            .Set("_moneySpawnPoint", Make(name + "MoneyPoint", at + new Vector3(1.5f, 0, -1), go.transform).transform).Set("_nextQueue", next);
        // The worker stands in the same zone that the player uses to serve.
        service.WorkerPlace = trigger.transform;
        service.Sign = sign.Add<OrderSign>().Set("_spriteHodler", sign.Add<SpriteRenderer>());
        service.ServiceSprite = Blank(name);
        service.TipAnimator = Make(name + "Tip", at, go.transform).Add<Animator>();
        service.TicketsText = Text(name + "SeatsText", go.transform);
        // Uses _moneyPack, so BuildMoney must run before the first counter.
        AddMoneySpawner(go);
        return service;
    }

    // A pile of 6 places in two rows of 3. Placed: the pile's items stand there in the scene (found on start) and it starts
    // with 2 of them; otherwise the places are empty points that the supplier fills with its prefab, and it starts full.
    Supplier MakeSupplier(string name, Vector3 at, IStack prefab, ItemsType type, Transform parent, bool placed = false)
    {
        var go = Make(name, at, parent);
        var zone = Zone(name + "Zone", at + new Vector3(0, 0, -1.5f), new Vector3(2, 2, 1.5f), go.transform);
        var timer = Make(name + "Timer", at + Vector3.up * 2, go.transform);
        var supplies = Make(name + "Supplies", at, go.transform).transform;
        // The 6 places form 2 rows of 3 at x offsets -0.5, 0 and 0.5, with rows 0.5 apart in
        // height; for i = 4, x = 1 * 0.5 - 0.5 = 0 and y = 1 * 0.5 = 0.5. The position is set
        // after parenting, in world space.
        for (var i = 0; i < 6; i++)
            (placed ? Item<IStack>(name + "Item" + i, type, supplies).transform : Make(name + "Place" + i, Vector3.zero, supplies).transform)
                .position = at + new Vector3(i % 3 * 0.5f - 0.5f, i / 3 * 0.5f, 0);
        var supplier = go.Add<Supplier>().Set("_trigger", zone).Set("_prefab", prefab).Set("_suppliesType", type).Set("_takeDelay", 0.2f)
            .Set("_respawnTime", 1f).Set("_timeToRespawn", 1f).Set("_suppliesParent", supplies).Set("_searchOnStart", placed)
            .Set("_isMaxAtStart", !placed).Set("_countOnStart", 2)
            .Set("_timer", timer.Add<ProgressTimer>().Set("_progress", timer.Add<Image>()).Set("_maxValue", 1f));
        // The worker fetches at the same zone the player uses.
        supplier.WorkerPlace = zone.transform;
        supplier.countPlace = 1;
        supplier.supplyObject = go;
        return supplier;
    }

    /// <summary>
    /// Filled by BuildMoney; every money spawner then shares this one prefab.
    /// </summary>
    MoneyPack _moneyPack;

    // Packs stack 3 high on a 4 x 4 grid at a money point; a single pack is thrown 1 high.
    void AddMoneySpawner(GameObject go) => go.Add<MoneySpawnController>().Set("_moneyForServices", _moneyPack).Set("_moneyPhysics", _moneyPack)
        .Set("_maxYHeight", 1.2f).Set("_moneyXSpawnRange", 1.2f).Set("_moneyZSpawnRange", 1.2f).Set("MoneyThrowForce", 1f);

    // The money pack prefab, and a bill spawner over two ground tiles (layer 8) with its spawn point.
    void BuildMoney()
    {
        // No rigidbody: only bodies that have one (the player's) trip its trigger, and it trips no zone.
        var pack = Make("MoneyPack", Vector3.zero, _prefabs);
        // Each pack is worth 5.
        _moneyPack = pack.Add<MoneyPack>().Set("_trigger", pack.Box(new Vector3(0.6f, 0.4f, 0.6f))).Set("value", 5);
        // Makes two 1-wide tiles at x -12 and -11 whose tops sit at y 0, on layer 8.
        for (var x = -12; x <= -11; x++)
            Make("MoneyTile", new Vector3(x, -0.05f, -10), null).Box(new Vector3(1, 0.1f, 1), false).gameObject.layer = 8;
        // The mask 1 << 8 = 256 selects layer 8 alone, so the spawner's ground checks hit only
        // these tiles.
        Make("MoneySpawner", new Vector3(-12, 0, -10)).Add<MoneySpawner>().Set("_money", _moneyPack).Set("_groundMask", (LayerMask)(1 << 8))
            .Set("_hitOffset", Vector3.right);
        Make("MoneySpawnPoint", new Vector3(-12, 0, -8));
    }

    void BuildCinema()
    {
        // Runs first so _moneyPack is set before any counter or customer asks for it.
        BuildMoney();
        // These item prefabs sit under the inactive prefab root and are never in the scene
        // themselves.
        var cola = Item<IStack>("Cola", ItemsType.Cola, _prefabs);
        var popcorn = Item<IStack>("Popcorn", ItemsType.Popcorn, _prefabs);
        var trash = Item<IStack>("Trash", ItemsType.Trash, _prefabs);

        var map = Make("CinemaMap", Vector3.zero);
        map.tag = "CinemaMap";
        var cinema = map.transform;
        // Serving order: ticket, then cola, then popcorn, then the hall; cola also sends customers
        // on to popcorn.
        Tickets = Counter("TicketCounter", new Vector3(5, 0, 5), ServeType.Ticket, ServeType.Cinema, null, cinema);
        TicketQueue = Tickets.GetComponent<QueueController>();
        ColaCounter = Counter("ColaCounter", new Vector3(-8, 0, 5), ServeType.Cola, ServeType.Popcorn, cola, cinema);
        PopcornCounter = Counter("PopcornCounter", new Vector3(-8, 0, -3), ServeType.Popcorn, ServeType.Cinema, popcorn, cinema);
        Cola = MakeSupplier("ColaSupplier", new Vector3(-4, 0, 5), cola, ItemsType.Cola, cinema);
        // Only the popcorn pile is placed, so its 6 items stand in the scene and it starts with 2;
        // the cola pile starts full.
        Popcorn = MakeSupplier("PopcornSupplier", new Vector3(-4, 0, -3), popcorn, ItemsType.Popcorn, cinema, true);

        var hall = Make("CinemaHall", new Vector3(0, 0, 15), cinema);
        hall.Box(new Vector3(8, 2, 4));
        // Four chairs at x -3, -1, 1 and 3 on z 15, each with a money point 1 closer to the
        // entrance.
        var chairs = Points("Chair", hall.transform, new Vector3(-3, 0, 15), new Vector3(2, 0, 0), 4).Select(p =>
        {
            var chair = p.gameObject.Add<Chair>();
            chair.sitPlace = p;
            chair.moneyPoint = Make(p.name + "Money", p.position + new Vector3(0, 0, -1), p).transform;
            return chair;
        }).ToArray();
        hall.Add<CinemaPlace>();
        // The film lasts 10, and the hall waits 5 for seats to fill.
        Hall = hall.Add<Cinema>().Set("_filmLenght", 10f).Set("_waitForSits", 5f).Set("_copyMaterial", new Material { name = "Darkness" }).Set("_lightBeam", Make("LightBeam", hall.transform.position, hall.transform))
            .Set("_minDistanceToGoal", 0.5f).Set("_startStack", trash);
        Hall.WorkerPlace = hall.transform;
        Hall.DarknessRenderer = Make("Darkness", hall.transform.position, hall.transform).Add<MeshRenderer>();
        Hall.DarknessRenderer.material = new Material();
        // Trash appears where the customers sat.
        Hall.TrashSpawnPoints = chairs.Select(c => c.sitPlace).ToArray();
        Hall.TrashPrefabs = new[] { trash };
        Hall.TipAnimator = Make("HallTip", hall.transform.position, hall.transform).Add<Animator>();
        Hall.TipText = Text("HallTipText", hall.transform);
        Hall.AmountText = Text("HallSeatsText", hall.transform);

        var bin = Make("TrashBin", new Vector3(6, 0, 12), cinema);
        bin.Box(new Vector3(1.5f, 2, 1.5f));
        Bin = bin.Add<TrashBin>().Set("_trashDelay", 0.2f).Set("_trashPosition", bin.transform);
        Bin.WorkerPlace = bin.transform;
        // The bin takes only trash items.
        Bin.OnlyForTrash = true;
        Bin.Set("type", ItemsType.Trash);

        // The map needs all three counters, so it is built after them; later builders add the
        // cafés, arcades and client slots to it.
        Map = map.Add<CinemaMap>().Set("_tickets", new[] { TicketQueue }).Set("_orders", new[] { Tickets, ColaCounter, PopcornCounter })
            .Set("_cinemas", new[] { Hall });
        // The exit at z -15 lies on the cinema room box's near edge.
        Map.exit = Make("Exit", new Vector3(0, 0, -15), cinema).transform;
        Map.tiketsSprite = Blank("tickets");
    }

    void BuildCafe()
    {
        // Needs Map, which BuildCinema sets.
        var go = Make("Cafe", new Vector3(12, 0, -5));
        // Eight tables with a chair each, as many as the café admits; the player serves at a table's zone.
        for (var i = 0; i < 8; i++)
        {
            // The tables form two rows of 4, 2.5 apart and 5 rows apart; table 5 is at offset
            // (1,0,7), which is (13,0,2) in the world.
            var table = Make("CafeTable" + i, go.transform.position + new Vector3(-1.5f + i % 4 * 2.5f, 0, 2 + i / 4 * 5), go.transform);
            var tableScript = table.Add<SingleClientTable>();
            tableScript.Trigger = Zone("CafeTable" + i + "Zone", table.transform.position + new Vector3(0, 0, -1.5f), new Vector3(2, 2, 1.5f), table.transform);
            tableScript.OrderPlace = Make("OrderPlace", table.transform.position + Vector3.up, table.transform).transform;
            var chair = Make("CafeChair" + i, table.transform.position + new Vector3(0, 0, 1), go.transform).Add<Chair>();
            // The chair is both the seat and the guest's target, tied to its table.
            chair.sitPlace = chair.guestTarget = chair.transform; chair.ClientTable = tableScript;
            chair.moneyPoint = Make("CafeMoney" + i, table.transform.position + new Vector3(1, 0, 0), table.transform).transform;
            // Keeps the first table, table 0.
            CafeTable ??= tableScript;
        }
        Cafe = go.Add<SingleCafe>();
        Cafe.LobsterSprite = Blank("lobster"); Cafe.BurgerSprite = Blank("burger");
        // A single waiter, placed at the café's origin.
        Cafe.workers = new[] { Make("Waiter", go.transform.position, go.transform).Add<CommonWorker>() };
        // The food the customers order, fetched at the café's own suppliers.
        MakeSupplier("BurgerSupplier", go.transform.position + new Vector3(-1, 0, -4), Item<IStack>("Burger", ItemsType.Burger, _prefabs).Set("_itemsAmount", 3), ItemsType.Burger, go.transform);
        MakeSupplier("LobsterSupplier", go.transform.position + new Vector3(3, 0, -4), Item<IStack>("Lobster", ItemsType.Lobster, _prefabs).Set("_itemsAmount", 5), ItemsType.Lobster, go.transform);
        Map.Set("_cafes", new[] { Cafe });
    }

    void BuildArcade()
    {
        var go = Make("Arcade", new Vector3(12, 0, 8));
        // The machine starts hidden.
        var machine = Make("ArcadeMachine", go.transform.position, go.transform);
        machine.SetActive(false);
        // The pile the players' trash goes to, of the places' food type.
        Item<IStack>("ArcadeTrash", ItemsType.Trash, go.transform).transform.position = go.transform.position + new Vector3(3, 0, -2);
        // Two play places at (11,0,9) and (13,0,9).
        foreach (var p in Points("PlayPlace", go.transform, go.transform.position + new Vector3(-1, 0, 1), new Vector3(2, 0, 0), 2))
        {
            var place = p.gameObject.Add<SinglePlayPlace>();
            place.StandPlace = p; place.foodType = ItemsType.Trash;
            // The place's animator starts disabled.
            p.gameObject.Add<Animator>().enabled = false;
            // The place's own chair, through which the room counts it; it is played standing, so its seat is always taken.
            var chair = Make(p.name + "Chair", p.position, p).Add<Chair>();
            chair.sitPlace = chair.transform;
        }
        Arcade = go.Add<SingleArcadeRoom>();
        Arcade.arcadeControl = machine.Add<ArcadeControl>();
        Map.Set("_arcades", new[] { Arcade });
    }

    void BuildCustomers()
    {
        // A prefab under the inactive root; the spawner and the tutorial copy it.
        var prefab = Make("Customer", Vector3.zero, _prefabs);
        var agent = prefab.Add<NavMeshAgent>();
        agent.speed = 3;
        var animator = prefab.Add<Animator>();
        var ik = MakeIK(prefab);
        var ordersGo = Make("Orders", Vector3.zero, Make("OrdersCanvas", Vector3.zero, prefab.transform).transform);
        var signGo = Make("OrderSign", Vector3.up * 3, ordersGo.transform);
        var orders = ordersGo.Add<OrdersController>().Set("_sign", signGo.Add<OrderSign>().Set("_spriteHodler", signGo.Add<SpriteRenderer>()))
            .Set("_showSign", true);
        // Makes one order per type, five in all, each with a sprite named after its type.
        var orderList = new[] { ServeType.Cola, ServeType.Popcorn, ServeType.Cinema, ServeType.Arcade, ServeType.Cafe }.Select(t =>
        {
            var o = Make("Order" + t, Vector3.zero, ordersGo.transform).Add<Order>().Set("_type", t);
            o.orderSprite = Blank(t.ToString());
            return o;
        }).ToArray();
        orders.Set("_orders", orderList);
        AddMoneySpawner(prefab);
        // A customer waits 20 before losing patience.
        prefab.Add<AttentionComponent>().Set("_attentionSign", Panel("AttentionSign", prefab.transform)).Set("_patience", 20f);
        var customer = prefab.Add<Customer>().Set("_animator", animator).Set("_agent", agent).Set("_ordersController", orders).Set("_map", Map)
            .Set("_iKControl", ik).Set("_colaPlace", ik.leftHandObj).Set("_leftHandPlace", ik.leftHandObj)
            .Set("_popcornPlace", ik.rightHandObj).Set("_rightHandPlace", ik.rightHandObj);
        customer.Set("AnimationController", prefab.Add<AnimationController>().Set("_animator", animator));

        // Six slots at x 0 to 5 on z -12; slot 0 is where customers spawn.
        Map.ClientSlots = Points("ClientSlot", Map.transform, new Vector3(0, 0, -12), Vector3.right, 6).ToList();
        // A new customer every 3.
        Spawner = Make("ClientsSpawner", new Vector3(0, 0, -12)).Add<ClientsSpawner>().Set("_map", Map).Set("_prefab", customer)
            .Set("_spawnPoint", Map.ClientSlots[0]).Set("_spawnDelay", 3f);
    }

    void BuildUpgrades()
    {
        // Active in the scene: the UpgradeController hides it until a worker is bought.
        var worker = Make("Worker", new Vector3(3, 0, 0));
        // The worker carries 4, one fewer than the player.
        var hands = MakeHands(worker, 4, false);
        // Worker ends up holding the Worker component, while worker stays the GameObject.
        Worker = worker.Add<Worker>().Set("_hands", hands).Set("_handsIK", MakeIK(worker));
        worker.Add<NavMeshAgent>().speed = 3;
        // A body like the player's: supply piles hand it supplies, the bin throws its trash away.
        worker.Add<Animator>();
        // Kinematic, so it has a body for triggers but physics does not push it; the NavMeshAgent
        // moves it.
        worker.Add<Rigidbody>().isKinematic = true;
        worker.Box(new Vector3(0.8f, 2, 0.8f), false).center = Vector3.up;
        Worker.ParentZone = worker.transform;
        Worker.WorkerObject = worker;
        // Reads the cinema's suppliers, counters, hall and bin, so BuildCinema must run first.
        Worker._colaSuppliers = new List<Supplier> { Cola };
        Worker._popcornSuppliers = new List<Supplier> { Popcorn };
        Worker._ticketService = Tickets; Worker._colaService = ColaCounter; Worker._popcornService = PopcornCounter;
        Worker._cinemaServices = new List<Cinema> { Hall };
        Worker._trashBin = Bin;

        var go = Make("UpgradeZone", new Vector3(0, 0, -6));
        var zone = Zone("UpgradeTrigger", go.transform.position, new Vector3(2, 2, 2), go.transform);
        go.Add<SingleUpgradeZone>().Set("_trigger", zone);
        // Added to the player after BuildPlayer, beside its other components.
        Player.gameObject.Add<TriggerFlag>();
        var panel = Panel("UpgradePanel", _canvas, true);
        // A button with a child text, under the upgrade panel.
        GameObject ButtonWithText(string name) { var b = Button(name, panel.transform); Text(name + "Text", b.transform); return b.gameObject; }
        // Every option has three levels priced 20, 40 and 80; forces holds one value per level and
        // starts at LVL 0.
        SingleUpgradeOption Option(string name, UpgradeType type, float[] forces) => new SingleUpgradeOption
        {
            Prices = new[] { 20, 40, 80 }, UpgradeForces = forces, Type = type, SaveName = name,
            BuyButton = ButtonWithText(name + "BuyButton"), RewardedButton = ButtonWithText(name + "RewardedButton"),
            LVLText = Text(name + "LVL", panel.transform).Set("text", "LVL 0")
        };
        // The worker bought here is the same object the worker option below shows.
        Upgrades = go.Add<UpgradeController>().Set("Workers", new[] { Worker });
        Upgrades.UpgradePanelAnimator = panel.Add<Animator>();
        // Walking: the player's and the workers' speed; Supplies: the suppliers' respawn; Selling: speed again.
        Upgrades.UpgradeOptions = new[] { Option("Walking", UpgradeType.Holding, new[] { 2f, 1f, 1f }),
            Option("Supplies", UpgradeType.Speeding, new[] { 1.5f, 1.5f, 1.5f }), Option("Selling", UpgradeType.Selling, new[] { 0.5f, 0.5f, 0.5f }) };
        Upgrades.WorkerOptions = new[] { new SingleWorkerBuyOption { WorkerObject = worker, Price = 30, SaveName = "IsWorkerBought",
            BuyButton = ButtonWithText("WorkerBuyButton"), RewardedBuyButton = ButtonWithText("WorkerRewardedButton") } };
        for (var i = 0; i < Upgrades.UpgradeOptions.Length; i++)
        {
            // A for loop's variable is shared by every iteration, so without this copy each
            // listener would see i after the loop ends, 3, and index past the three options.
            var n = i;
            Upgrades.UpgradeOptions[n].BuyButton.GetComponent<Button>().onClick.AddListener(() => Upgrades.BuyUpgrade(n));
            Upgrades.UpgradeOptions[n].RewardedButton.GetComponent<Button>().onClick.AddListener(() => Upgrades.BuyRewardedUpgrade(n));
        }
        // One worker option, index 0.
        Upgrades.WorkerOptions[0].BuyButton.GetComponent<Button>().onClick.AddListener(() => Upgrades.BuyWorker(0));
        Upgrades.WorkerOptions[0].RewardedBuyButton.GetComponent<Button>().onClick.AddListener(() => Upgrades.BuyRewardedWorker(0));
        Upgrades.PlayerHands = Hands;
        Upgrades.MovementController = Player.movement;
        Upgrades.BuyColor = new Color(0, 1, 0); Upgrades.GrayColor = new Color(0.5f, 0.5f, 0.5f);
        Upgrades.QueueObject = go;
        go.Add<Queue>();
    }

    /// <summary>
    /// A 2-unit hands zone with a cost text 2 above it; buying shows the selling objects, and the
    /// hiding list starts empty.
    /// </summary>
    BuyObject BuyZone<T>(string name, Vector3 at, int cost, params GameObject[] selling) where T : BuyObject
    {
        var go = Make(name, at);
        go.Box(new Vector3(2, 2, 2));
        go.Add<HandsTrigger>();
        var canvas = Make(name + "Canvas", at + Vector3.up * 2, go.transform);
        var buy = go.Add<T>().Set("_baseCost", cost).Set("_costText", Text(name + "Cost", canvas.transform))
            .Set("_sellingObjects", selling.ToList()).Set("_hidingObjects", new List<GameObject>());
        buy.canvasScaler = canvas; buy._gameObject = Make(name + "Model", at, go.transform);
        buy.enableDuration = 0.3f;
        var save = go.GetComponent<SaveInPrefs>();
        // The type check is exact, so a subclass of BuyWithProgress would still get Buys; the save
        // key is the zone's name.
        save._saveType = typeof(T) == typeof(BuyWithProgress) ? SaveType.BuysWithProgress : SaveType.Buys;
        save.parameter = name;
        return buy;
    }

    void BuildProgression()
    {
        // The worker and the arcade machine stand on their own: buying them moves no plan step on.
        var workerZone = BuyZone<BuyObject>("BuyWorker", new Vector3(-3, 0, -8), 60);
        // The worker zone shows no selling objects and is left out of Plan.
        workerZone.Set("ForWorker", true).Set("BuyWorker", Worker);
        // The machine's own ArcadeRoom, and BuyObject's of the same name (its Unlock for the arcade).
        var arcadeZone = BuyZone<SingleBuyArcadeMachine>("BuyArcade", new Vector3(8, 0, 8), 120).Set("ArcadeRoom", Arcade).Set("ForArcade", true);
        // Set fills the derived class's field, so the base class's private field of the same name
        // is reached through typeof(BuyObject). GetField returns null if no such field exists, and
        // SetValue then throws.
        typeof(BuyObject).GetField("ArcadeRoom", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(arcadeZone, Arcade);
        // The café zone shows the whole café once bought.
        var cafeZone = BuyZone<BuyWithProgress>("BuyCafe", new Vector3(8, 0, -5), 50, Cafe.gameObject);
        // Paying starts after 1, with buys 0.5 apart and each delay scaled by 0.9.
        cafeZone.Set("_waitForBuyTime", 1f).Set("_delayBetweenBuys", 0.5f).Set("_delayScaleWithBuy", 0.9f).Set("_startCountForBuy", 5)
            .Set("_maxCountPercentForBuy", 0.2f).Set("_progressImage", Make("BuyCafeProgress", Vector3.zero, cafeZone.transform).Add<Image>());
        var decor = Make("Decor", new Vector3(-14, 0, 2));
        var decorZone = BuyZone<BuyObject>("BuyDecor", new Vector3(-12, 0, 2), 120, decor);
        // The fence is hidden when the decor is bought.
        decorZone.Set("_hidingObjects", new List<GameObject> { Make("DecorFence", new Vector3(-13, 0, 2), decorZone.transform) });
        // Only the café and then the decor form the plan, in that order.
        Plan = new[] { cafeZone, decorZone };
        // Each zone is moved under its own single-zone step, so the plan has two steps, Step0 and
        // Step1.
        var steps = Plan.Select((b, i) =>
        {
            var step = Make("Step" + i, Vector3.zero).Add<SinglePlan>();
            b.transform.SetParent(step.transform);
            step.Plan = new[] { b };
            return step;
        }).ToArray();
        Progression.Set("BuyPlan", steps);
    }

    void BuildAds()
    {
        // The pickup prefab: its first child is the visual root with the trigger, the feedback and the reward models.
        var collectable = Make("RewardedCollectable", Vector3.zero, _prefabs);
        // The pickup is the first child that the prefab comment refers to, so it is made before
        // the rewards.
        var pickup = Make("RewardedPickup", Vector3.zero, collectable.transform);
        pickup.Box(new Vector3(1.5f, 2, 1.5f));
        pickup.Add<HandsTrigger>();
        pickup.Add<MoreMountains.Feedbacks.MMF_Player>();
        // Every reward lasts 5 and is named after its type.
        SingleReward Reward(RewardedType type, int money, float speed)
        {
            var r = Make(type + "Reward", Vector3.zero, pickup.transform).Add<SingleReward>();
            r.Type = type; r.MoneyAmount = money; r.RewardedSpeed = speed; r.TimeLenght = 5; r.RewardName = type.ToString();
            r.Model = Make(type + "Model", Vector3.zero, r.transform); r.RewardItemSprite = Blank(type.ToString()); r.PointTransform = r.transform;
            return r;
        }
        // The jetpack and hoverboard give speed 8 and no money; the money bag gives 100 and the
        // case 200.
        collectable.Add<SingleRewardedCollectable>().Set("_rewards", new[] { Reward(RewardedType.Jetpack, 0, 8), Reward(RewardedType.Howerboard, 0, 8),
            Reward(RewardedType.MoneyBag, 100, 0), Reward(RewardedType.MoneyCase, 200, 0) });
        // An interstitial every 60; the pickups can appear at (8,0,-12) and (12,0,-12).
        Ads = Make("ADSController", Vector3.zero).Add<ADSController>().Set("_interstitialInterval", 60f)
            .Set("_rewardedCollectable", collectable.GetComponent<SingleRewardedCollectable>())
            .Set("_rewardedPositions", Points("RewardedPosition", null, new Vector3(8, 0, -12), new Vector3(4, 0, 0), 2))
            .Set("_rewardedMoneyMultiplier", 2f).Set("_movementRewardedLenght", 5f).Set("_hasRewardedCollectables", true);
        // The trash offer has a 50 percent chance.
        Ads.TrashADPercentChance = 50;
        // The trash offer is copied onto the canvas when made; its buttons watch the ad or close it.
        var trash = Panel("TrashOfferPanel", _prefabs, true);
        Ads.TrashOfferAnimator = trash.Add<Animator>();
        Text("TrashOfferText", trash.transform).text = "x2 money";
        Button("TrashAcceptButton", trash.transform);
        Button("TrashCloseButton", trash.transform);
        trash.Add<TrashOfferButtons>();
        var effect = Panel("MoneyEffect", _prefabs, true);
        Ads.moneyEffectAnimator = effect.Add<Animator>();
        Text("MoneyEffectText", effect.transform).text = "x2";
        // Opens the trailer offer at any time from the canvas.
        Button("TrailerOfferButton", _canvas).onClick.AddListener(Ads.OpenTrailerOffer);

        // The x2 zone: its first child is the turning model; its offer panel waits hidden inside it.
        var x2 = Make("X2Zone", new Vector3(-6, 0, 12));
        x2.Box(new Vector3(1.5f, 2, 1.5f));
        Make("X2Model", Vector3.zero, x2.transform);
        // Panel hides it by default.
        var x2Offer = Panel("X2OfferPanel", x2.transform);
        Ads.X2OfferAnimator = x2Offer.Add<Animator>();
        var x2Accept = Button("X2AcceptButton", x2Offer.transform);
        // Listeners run in the order added, so the trailer offer is tried before the panel closes.
        x2Accept.onClick.AddListener(Ads.TryMakeTrailerOffer); x2Accept.onClick.AddListener(Ads.CloseX2Offer);
        Button("X2CloseButton", x2Offer.transform).onClick.AddListener(Ads.CloseX2Offer);
        // The zone's wallet is the player's.
        X2 = x2.Add<X2Zone>().Set("_trigger", x2.Add<HandsTrigger>()).Set("_adsController", Ads).Set("_wallet", Wallet);
    }
}
