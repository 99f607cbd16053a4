/*
 * Maps keyboard input to menu actions for a console game. Input.Start runs a blocking read loop
 * that passes each key to Input.Feed, which sets boolean flags on the Input object and, while
 * ProgramState.typing is on, also edits ProgramState.typedString. Sdars holds the button presets
 * and action ids, and Sdars.GetAction scans a preset in order and returns the id of the first
 * visible button whose key flag is set, so Sdars.input must point at the fed Input object first.
 * Sdars.Reset and Sdars.Tick drive a shared animation tick counter, and Beeper plays requested
 * console tones from its own polling loop.
 */
using System;
namespace Game;


///<summary>SDARS is the Startron Standard Display and Action Recognition System.<br/>
///SDARS especially deals with drawing menus and their buttons, and registering their actions</summary>
internal class Sdars
{
    ///<summary>The number of ticks that the current menu animation has run</summary>
    public static int ticks = 0;
    /// <summary>
    /// Id of the most recent button matched by GetAction; a call that matches nothing leaves it
    /// unchanged.
    /// </summary>
    public static int lastAction = 0;
    /// <summary>
    /// GetAction reads its flags, so it must be assigned before GetAction is called on a menu that
    /// has visible buttons.
    /// </summary>
    public static Input input;

    /// <summary>Presets (constant lists of SdarsButtons) for different menus can be found here</summary>
    public static readonly SdarsButton[] EXTERIOR_GENERAL_MENU =
    { new SdarsButton(ACTION_LOG, "sdarsLog", '`'),
        new SdarsButton(ACTION_TRANSMISSIONS, "sdarsTransmissions", 'r'),
        new SdarsButton(ACTION_BRIDGE, "sdarsBridge", 'b'),
        new SdarsButton(ACTION_CARGO_BAY, "sdarsCargoBay", 'c'),
        new SdarsButton(ACTION_ENGINEERING, "sdarsEngineering", 'e'),
        new SdarsButton(ACTION_QUIT, "sdarsQuit", 'q')
    };
    /// <summary>
    /// Array order is the order in which GetAction tests buttons, so when two visible buttons share
    /// a key the earlier one wins. DIVIDER entries are built with id 0, which no action constant
    /// uses.
    /// </summary>
    public static readonly SdarsButton[] INTERIOR_SHIP_MENU =
    { new SdarsButton(ACTION_BRIDGE, "sdarsBridge", 'b'),
        new SdarsButton(ACTION_READYROOM, "sdarsReadyroom", 'm'),
        new SdarsButton(ACTION_CARGO_BAY, "sdarsCargoBay", 'c'),
        new SdarsButton(ACTION_ENGINEERING, "sdarsEngineering", 'e'),
        new SdarsButton(ACTION_QUARTERS, "sdarsQuarters", 'u'),
        new SdarsButton(ACTION_DATABASE, "sdarsDatabase", 'o'),
        new SdarsButton(DIVIDER),
        new SdarsButton(ACTION_LOG, "sdarsLog", '`'),
        new SdarsButton(ACTION_TRANSMISSIONS, "sdarsTransmissions", 'r'),
        new SdarsButton(ACTION_BACK, "sdarsLeave", 'l', true),
        new SdarsButton(ACTION_QUIT, "sdarsQuit", 'q')
    };
    /// <summary>
    /// Holds the same rooms as the ship menu, plus a block of station service buttons between two
    /// dividers. The bar shop is bound to ' ', which GetAction fires on either Space or Enter.
    /// </summary>
    public static readonly SdarsButton[] INTERIOR_STATION_MENU =
    { new SdarsButton(ACTION_BRIDGE, "sdarsBridge", 'b'),
        new SdarsButton(ACTION_READYROOM, "sdarsReadyroom", 'm'),
        new SdarsButton(ACTION_CARGO_BAY, "sdarsCargoBay", 'c'),
        new SdarsButton(ACTION_ENGINEERING, "sdarsEngineering", 'e'),
        new SdarsButton(ACTION_QUARTERS, "sdarsQuarters", 'u'),
        new SdarsButton(ACTION_DATABASE, "sdarsDatabase", 'o'),
        new SdarsButton(DIVIDER),
        new SdarsButton(ACTION_BAR_SHOP, "sdarsBarShop", ' '),
        new SdarsButton(ACTION_PARTS_SHOP, "sdarsPartsShop", 'p', true),
        new SdarsButton(ACTION_ADDONS_SHOP, "sdarsAddonsShop", 'n', true),
        new SdarsButton(ACTION_SCRAP_SHOP, "sdarsScrapShop", 'y'),
        new SdarsButton(ACTION_BANK, "sdarsBank", 'k'),
        new SdarsButton(ACTION_ADMINISTRATION, "sdarsAdministration", 'i', true),
        new SdarsButton(ACTION_PIRATE_SHOP, "sdarsPirateShop", 't', true),
        new SdarsButton(DIVIDER),
        new SdarsButton(ACTION_LOG, "sdarsLog", '`'),
        new SdarsButton(ACTION_TRANSMISSIONS, "sdarsTransmissions", 'r'),
        new SdarsButton(ACTION_BACK, "sdarsLeave", 'l', true),
        new SdarsButton(ACTION_QUIT, "sdarsQuit", 'q')
    };
    /// <summary>
    /// Here Leave is built without the fourth argument that the ship and station menus pass as true
    /// for it.
    /// </summary>
    public static readonly SdarsButton[] ROOM_GENERAL_MENU =
    { new SdarsButton(ACTION_OVERVIEW, "sdarsOverview", 'v', true),
        new SdarsButton(DIVIDER),
        new SdarsButton(ACTION_LOG, "sdarsLog", '`'),
        new SdarsButton(ACTION_TRANSMISSIONS, "sdarsTransmissions", 'r'),
        new SdarsButton(ACTION_BACK, "sdarsLeave", 'l'),
        new SdarsButton(ACTION_QUIT, "sdarsQuit", 'q')
    };
    /// <summary>
    /// Both cosmos context menus bind 'p', to ACTION_PAN here and to ACTION_DONT_PAN in the panning
    /// menu, so which array the caller passes decides what 'p' returns.
    /// </summary>
    public static readonly SdarsButton[] COSMOS_NOT_PANNING_CONTEXT_MENU =
    { new SdarsButton(ACTION_ZOOM_IN, "sdarsZoomIn", 'i', true),
        new SdarsButton(ACTION_WORMHOLE, "sdarsWormhole", 'h', true),
        new SdarsButton(ACTION_PAN, "sdarsPan", 'p'),
        new SdarsButton(ACTION_FLAG, "sdarsFlagSystem", 'f', true)
    };
    public static readonly SdarsButton[] COSMOS_PANNING_CONTEXT_MENU =
    { new SdarsButton(ACTION_SEARCH, "sdarsSearchSystems", 'h'),
        new SdarsButton(ACTION_DONT_PAN, "sdarsDontPan", 'p'),
        new SdarsButton(ACTION_FLAG, "sdarsFlagSystem", 'f', true)
    };
    public static readonly SdarsButton[] SYSTEM_CONTEXT_MENU =
    { new SdarsButton(ACTION_GO, "sdarsGo", 'g', true),
        new SdarsButton(ACTION_WORMHOLE, "sdarsWormhole", 'h', true),
        new SdarsButton(ACTION_FLAG, "sdarsFlagEntity", 'f', true),
        new SdarsButton(ACTION_ZOOM_IN, "sdarsZoomIn", 'i', true),
        new SdarsButton(ACTION_ZOOM_OUT, "sdarsZoomOut", 'o', true)
    };
    /// <summary>
    /// Key clashes here are settled by order. 'i' returns ACTION_INFO before ACTION_INTERFACE, and
    /// ' ' returns ACTION_BEAM_IN before ACTION_BUILD. The later button is reached only when
    /// ButtonVisible rejects the earlier one.
    /// </summary>
    public static readonly SdarsButton[] BODY_CONTEXT_MENU =
    { new SdarsButton(ACTION_PLACE_SIGN, "sdarsPlaceSign", 'n'),
        new SdarsButton(ACTION_PLACE_PLAN, "sdarsPlacePlan", 'p', true),
        new SdarsButton(ACTION_INFO, "sdarsTileInfo", 'i', true),
        new SdarsButton(ACTION_INTERFACE, "sdarsInterface", 'i', true),
        new SdarsButton(ACTION_TOGGLE, "sdarsToggle", 'g', true),
        new SdarsButton(ACTION_FLIP, "sdarsFlip", 'f', true),
        new SdarsButton(ACTION_BEAM_IN, "sdarsBeamUp", ' ', true),
        new SdarsButton(ACTION_BUILD, "sdarsBuild", ' ', true),
        new SdarsButton(ACTION_BUILD_MENU_TOGGLE, "sdarsBuildMenuToggle", 'u', true),
        new SdarsButton(ACTION_DECONSTRUCT, "sdarsDeconstruct", 't', true),
        new SdarsButton(ACTION_COLLECT, "sdarsCollect", 'l', true),
        new SdarsButton(ACTION_MINE, "sdarsMine", 'm', true),
        new SdarsButton(ACTION_ZOOM_OUT, "sdarsZoomOut", 'o')
    };
    public static readonly SdarsButton[] BRIDGE_STATS_CONTEXT_MENU =
    { new SdarsButton(ACTION_ACTIONS, "sdarsActions", 't', true)
    };
    public static readonly SdarsButton[] BRIDGE_ACTIONS_CONTEXT_MENU =
    { new SdarsButton(ACTION_LOCAL_SHIPS, "sdarsLocalShips", 't', true)
    };
    public static readonly SdarsButton[] BRIDGE_LOCAL_SHIPS_CONTEXT_MENU =
    { new SdarsButton(ACTION_SEARCH, "sdarsSearchShips", 'e'),
        new SdarsButton(ACTION_STATS, "sdarsStats", 't', true)
    };
    /// <summary>
    /// The 'w' and 's' shortcuts use letter flags that Input.Feed leaves unset while Control is
    /// held, because Ctrl+W and Ctrl+S become ctrlUpKey and ctrlDownKey instead.
    /// </summary>
    public static readonly SdarsButton[] BRIDGE_ACTIONS_MENU =
    { new SdarsButton(ACTION_JAM, "sdarsJam", 'j'),
        new SdarsButton(ACTION_SCAN, "sdarsScan", 'n'),
        new SdarsButton(DIVIDER),
        new SdarsButton(ACTION_BEAM_IN, "sdarsBeamIn", 'i'),
        new SdarsButton(ACTION_RAM, "sdarsRam", 'p'),
        new SdarsButton(ACTION_BACK_AWAY, "sdarsBackAway", 'w'),
        new SdarsButton(ACTION_EVADE, "sdarsEvade", 's'),
        new SdarsButton(ACTION_FIRE, "sdarsFire", 'f'),
        new SdarsButton(ACTION_ZAP, "sdarsZap", 'z'),
        new SdarsButton(ACTION_GRAB, "sdarsGrab", 'g', true),
        new SdarsButton(DIVIDER),
        new SdarsButton(ACTION_SHIELDS_TOGGLE, "sdarsShieldsToggle", 'h'),
        new SdarsButton(ACTION_PARKING_ORBIT_TOGGLE, "sdarsParkingOrbitToggle", 'k'),
        new SdarsButton(ACTION_INERTIAL_DAMPENERS_TOGGLE, "sdarsInertialDampenersToggle", 'e'),
        new SdarsButton(DIVIDER),
        new SdarsButton(ACTION_DESTRUCT, "sdarsDestruct", 'd')
    };
    public static readonly SdarsButton[] BRIDGE_FLEET_MANAGEMENT_FRIEND_LEFT_MENU =
    { new SdarsButton(ACTION_NEW_ORDER, "sdarsNewOrder", 'n', true),
        new SdarsButton(ACTION_ORDER_HERE, "sdarsOrderHere", 'h', true),
        new SdarsButton(ACTION_WARN_ORDERS, "sdarsWarnOrders", 'm')
    };
    public static readonly SdarsButton[] BRIDGE_FLEET_MANAGEMENT_FRIEND_RIGHT_MENU =
    { new SdarsButton(ACTION_DELETE, "sdarsOrderDelete", 'd'),
        new SdarsButton(ACTION_ORDER_TYPE, "sdarsOrderType", 'c'),
        new SdarsButton(ACTION_ORDERS_ACTIVE, "sdarsOrdersActive", 'a')
    };
    public static readonly SdarsButton[] BRIDGE_FLEET_MANAGEMENT_NON_FRIEND_LEFT_MENU =
    { new SdarsButton(ACTION_HAIL, "sdarsHail", 'h'),
        new SdarsButton(ACTION_BUY, "sdarsBuyShip", 'u')
    };
    public static readonly SdarsButton[] READYROOM_CONTEXT_MENU =
    { new SdarsButton(ACTION_INFO, "sdarsInfo", 'i', true)
    };
    /// <summary>
    /// 'f' is shared by ACTION_FILL_YARD and ACTION_FIT_ADDON; fill yard wins whenever it is
    /// visible.
    /// </summary>
    public static readonly SdarsButton[] CARGO_BAY_CONTEXT_MENU =
    { new SdarsButton(ACTION_TRACK_CARGO, "sdarsTrackCargo", 't', true),
        new SdarsButton(ACTION_INFO, "sdarsInfo", 'i', true),
        new SdarsButton(ACTION_FILL_YARD, "sdarsFillYard", 'f', true),
        new SdarsButton(ACTION_FIT_ADDON, "sdarsFitAddon", 'f', true),
        new SdarsButton(ACTION_BEAM_OUT, "sdarsBeamDown", ' ', true),
        new SdarsButton(ACTION_MOVE_CARGO, "sdarsMoveCargo", 'm', true),
        new SdarsButton(ACTION_PLACE_CARGO, "sdarsPlaceCargo", 'p', true),
        new SdarsButton(ACTION_JETTISON, "sdarsJettison", 'j', true)
    };
    public static readonly SdarsButton[] ENGINEERING_CONTEXT_MENU =
    { new SdarsButton(ACTION_REPAIR_COMPONENT, "sdarsRepairComponent", 'p', true),
        new SdarsButton(ACTION_REMOVE_ADDON, "sdarsRemoveAddon", 'm', true),
        new SdarsButton(ACTION_UPGRADE_PETROOP_STORAGE, "sdarsUpgradePetroopStorage", 'g', true),
        new SdarsButton(ACTION_CONVERT_FUEL_TOGGLE, "sdarsConvertFuelToggle", 'f')
    };
    public static readonly SdarsButton[] QUARTERS_CONTEXT_MENU =
    { new SdarsButton(ACTION_INFO, "sdarsInfo", 'i', true),
        new SdarsButton(ACTION_DISMISS_CREW, "sdarsDismissCrew", 'm', true) };
    public static readonly SdarsButton[] SHOP_GENERAL_MENU =
    { new SdarsButton(ACTION_LOG, "sdarsLog", '`'),
        new SdarsButton(ACTION_TRANSMISSIONS, "sdarsTransmissions", 'r'),
        new SdarsButton(ACTION_BACK, "sdarsLeave", 'l'),
        new SdarsButton(ACTION_QUIT, "sdarsQuit", 'q')
    };
    public static readonly SdarsButton[] SHOP_LEFT_MENU =
    { new SdarsButton(ACTION_INFO, "sdarsInfo", 'i')
    };
    /// <summary>
    /// Buy fires on Space or Enter and Sell on Backspace, through the ' ' and '≤' cases in
    /// GetAction.
    /// </summary>
    public static readonly SdarsButton[] SHOP_RIGHT_MENU =
    { new SdarsButton(ACTION_BUY, "sdarsBuy", ' '),
        new SdarsButton(ACTION_SELL, "sdarsSell", '≤')
    };
    public static readonly SdarsButton[] SHOP_BOTTOM_MENU =
    { new SdarsButton(ACTION_BACK, "sdarsLeave", 'l')
    };
    public static readonly SdarsButton[] BAR_BOTTOM_MENU =
    { new SdarsButton(ACTION_TALK, "sdarsTalk", 't'),
        new SdarsButton(ACTION_SPACEJACK, "sdarsSpacejack", 'p'),
        new SdarsButton(ACTION_WORK, "sdarsWork", 'o'),
        new SdarsButton(ACTION_BACK, "sdarsLeave", 'l')
    };
    public static readonly SdarsButton[] BANK_MENU =
    { new SdarsButton(ACTION_INCREASE, "sdarsIncrease", 'i'),
        new SdarsButton(ACTION_DECREASE, "sdarsDecrease", 'e'),
        new SdarsButton(ACTION_WITHDRAW, "sdarsWithdraw", 'w'),
        new SdarsButton(ACTION_DEPOSIT, "sdarsDeposit", 'd'),
        new SdarsButton(ACTION_BACK, "sdarsLeave", 'l')
    };
    public static readonly SdarsButton[] ADMINISTRATION_FINE_MENU =
    { new SdarsButton(ACTION_PAY_FINE, "sdarsPayFine", 'p'),
        new SdarsButton(ACTION_BACK, "sdarsLeave", 'l')
    };
    public static readonly SdarsButton[] ADMINISTRATION_BOUNTIES_MENU =
    { new SdarsButton(ACTION_HAND_IN, "sdarsHandInAll", 'h', true),
        new SdarsButton(ACTION_MARK, "sdarsMark", 'm', true)
    };
    /// <summary>
    /// Arrow glyphs match both the arrow keys and WASD in GetAction. For example, pressing W sets
    /// wKey, which satisfies the '↑' case and returns ACTION_CURSOR_UP.
    /// </summary>
    public static readonly SdarsButton[] VERTICAL_MENU =
    { new SdarsButton(ACTION_CURSOR_UP, "sdarsUnused", '↑', true),
        new SdarsButton(ACTION_CURSOR_DOWN, "sdarsUnused", '↓', true),
    };
    /// <summary>
    /// '▲' and '▼' match only ctrlUpKey and ctrlDownKey, which Feed sets for Control with Up or W
    /// and for Control with Down or S.
    /// </summary>
    public static readonly SdarsButton[] CTRL_VERTICAL_MENU =
    { new SdarsButton(ACTION_CTRL_CURSOR_UP, "sdarsUnused", '▲', true),
        new SdarsButton(ACTION_CTRL_CURSOR_DOWN, "sdarsUnused", '▼', true),
    };
    /// <summary>
    /// Left and right have no Control variant, because Feed sets leftKey and rightKey whether or
    /// not Control is held; A and D also match here.
    /// </summary>
    public static readonly SdarsButton[] HORIZONTAL_MENU =
    { new SdarsButton(ACTION_CURSOR_LEFT, "sdarsUnused", '←', true),
        new SdarsButton(ACTION_CURSOR_RIGHT, "sdarsUnused", '→', true),
    };

    /// <summary>
    /// BIG, RIGHT, TOP and DYNAMIC are all true and their opposites false, so the compiler treats
    /// them as interchangeable; only the name tells a reader which layout choice is meant.
    /// </summary>
    public const bool BIG = true;
    public const bool SMALL = false;
    public const bool RIGHT = true;
    public const bool LEFT = false;
    public const bool TOP = true;
    public const bool BOTTOM = false;
    public const bool DYNAMIC = true;

    /// <summary>
    /// Ceiling for ticks. Tick stops counting here, and Reset jumps straight to it when animation
    /// is off.
    /// </summary>
    public const short MAX_TICKS = 128;
    /// <summary>
    /// Each RANGE equals its HEIGHT plus its SEPARATION: 2 + 1 = 3 rows per big button and 1 + 0 =
    /// 1 row per small one.
    /// </summary>
    public const short BIG_BUTTON_HEIGHT = 2;
    public const short BIG_BUTTON_SEPARATION = 1;
    public const short BIG_BUTTON_RANGE = 3;
    public const short SMALL_BUTTON_HEIGHT = 1;
    public const short SMALL_BUTTON_SEPARATION = 0;
    public const short SMALL_BUTTON_RANGE = 1;
    /// <summary>
    /// Id 0 sits below ACTION_CURSOR_CONFIRM, the lowest action id, so a divider's id never equals
    /// a real action.
    /// </summary>
    public const short DIVIDER = 0;

    /// <summary>
    /// One flag per action id, indexed directly by the ACTION_ constants. Entries start false and
    /// Reset turns all of them true.
    /// </summary>
    public static bool[] availableActions = new bool[MAX_ACTIONS];
    /// <summary>
    /// Action ids run from 1 to 108 with no gaps or repeats, and GetAction returns them through the
    /// buttons that carry them.
    /// </summary>
    public const short ACTION_CURSOR_CONFIRM = 1;
    public const short ACTION_CURSOR_UP = 2;
    public const short ACTION_CURSOR_DOWN = 3;
    public const short ACTION_CURSOR_LEFT = 4;
    public const short ACTION_CURSOR_RIGHT = 5;
    public const short ACTION_CTRL_CURSOR_UP = 6;
    public const short ACTION_CTRL_CURSOR_DOWN = 7;
    public const short ACTION_CTRL_CURSOR_LEFT = 8;
    public const short ACTION_CTRL_CURSOR_RIGHT = 9;
    public const short ACTION_QUIT = 10;
    public const short ACTION_OPTIONS = 11;
    public const short ACTION_CREDITS = 12;
    public const short ACTION_GENERATION = 13;
    public const short ACTION_PLAY = 14;
    public const short ACTION_X = 15;
    public const short ACTION_DISCORD = 16;
    public const short ACTION_BACK = 17;
    public const short ACTION_DELETE = 18;
    public const short ACTION_GENERATE = 19;
    public const short ACTION_RANDOMISE = 20;
    public const short ACTION_CATTOS = 21;
    public const short ACTION_DOGGOS = 22;
    public const short ACTION_ZOOM_OUT = 23;
    public const short ACTION_ZOOM_IN = 24;
    public const short ACTION_LOG = 25;
    public const short ACTION_TRANSMISSIONS = 26;
    public const short ACTION_GO = 27;
    public const short ACTION_FLAG = 28;
    public const short ACTION_WORMHOLE = 29;
    public const short ACTION_INFO = 30;
    public const short ACTION_BRIDGE = 31;
    public const short ACTION_CARGO_BAY = 32;
    public const short ACTION_ENGINEERING = 33;

    public const short ACTION_READYROOM = 34;
    public const short ACTION_QUARTERS = 35;
    public const short ACTION_DATABASE = 36;
    public const short ACTION_JOHN = 37;
    public const short ACTION_OVERVIEW = 38;
    public const short ACTION_STATS = 39;
    public const short ACTION_ACTIONS = 40;
    public const short ACTION_LOCAL_SHIPS = 41;
    public const short ACTION_JAM = 42;
    public const short ACTION_SCAN = 43;
    public const short ACTION_BEAM_IN = 44;
    public const short ACTION_BEAM_OUT = 45;
    public const short ACTION_GRAB = 46;
    public const short ACTION_RAM = 47;
    public const short ACTION_BACK_AWAY = 48;
    public const short ACTION_EVADE = 49;
    public const short ACTION_FIRE = 50;
    public const short ACTION_ZAP = 51;
    public const short ACTION_SHIELDS_TOGGLE = 52;
    public const short ACTION_PARKING_ORBIT_TOGGLE = 53;
    public const short ACTION_INERTIAL_DAMPENERS_TOGGLE = 54;
    public const short ACTION_NEW_ORDER = 55;
    public const short ACTION_ORDER_HERE = 56;
    public const short ACTION_ORDER_TYPE = 57;
    public const short ACTION_WARN_ORDERS = 58;
    public const short ACTION_ORDERS_ACTIVE = 59;
    public const short ACTION_HAIL = 60;
    public const short ACTION_TRACK_CARGO = 61;
    public const short ACTION_FILL_YARD = 62;
    public const short ACTION_FIT_ADDON = 63;
    public const short ACTION_MOVE_CARGO = 64;
    public const short ACTION_PLACE_CARGO = 65;
    public const short ACTION_JETTISON = 66;
    public const short ACTION_UPGRADE_PETROOP_STORAGE = 67;
    public const short ACTION_CONVERT_FUEL_TOGGLE = 68;
    public const short ACTION_REPAIR_COMPONENT = 69;
    public const short ACTION_REMOVE_ADDON = 70;
    public const short ACTION_DISMISS_CREW = 71;
    public const short ACTION_BAR_SHOP = 72;

    public const short ACTION_PARTS_SHOP = 73;
    public const short ACTION_ADDONS_SHOP = 74;
    public const short ACTION_SCRAP_SHOP = 75;
    public const short ACTION_BANK = 76;
    public const short ACTION_ADMINISTRATION = 77;
    public const short ACTION_PIRATE_SHOP = 78;
    public const short ACTION_BUY = 79;
    public const short ACTION_SELL = 80;
    public const short ACTION_TALK = 81;
    public const short ACTION_SPACEJACK = 82;
    public const short ACTION_WORK = 83;
    public const short ACTION_MAZE_BASE = 84;
    public const short ACTION_ROCK_BLASTER = 85;
    public const short ACTION_HAND_IN = 86;
    public const short ACTION_RECRUIT = 87;
    public const short ACTION_INCREASE = 88;
    public const short ACTION_DECREASE = 89;
    public const short ACTION_WITHDRAW = 90;
    public const short ACTION_DEPOSIT = 91;
    public const short ACTION_PAY_FINE = 92;
    public const short ACTION_MARK = 93;
    public const short ACTION_PLACE_SIGN = 94;
    public const short ACTION_PLACE_PLAN = 95;
    public const short ACTION_TOGGLE = 96;
    public const short ACTION_FLIP = 97;
    public const short ACTION_DECONSTRUCT = 98;
    public const short ACTION_COLLECT = 99;
    public const short ACTION_MINE = 100;
    public const short ACTION_BUILD = 101;
    public const short ACTION_BUILD_MENU_TOGGLE = 102;
    public const short ACTION_INTERFACE = 103;
    public const short ACTION_SEARCH = 104;
    public const short ACTION_PAN = 105;
    public const short ACTION_DONT_PAN = 106;
    public const short ACTION_MAGIC = 107;
    public const short ACTION_DESTRUCT = 108;
    /// <summary>
    /// One past the highest id, 108, so availableActions has an index for every action. A new
    /// action needs an unused id below this value, with MAX_ACTIONS raised to match.
    /// </summary>
    public const short MAX_ACTIONS = 109;
    /// <summary>
    /// Another version's names for the ids of BODY_CONTEXT_MENU and CTRL_VERTICAL_MENU.
    /// </summary>
    public const short BODY_WORK_SIGN = ACTION_PLACE_SIGN, BODY_INFO = ACTION_INFO, BODY_DOCK_INTERFACE = ACTION_INTERFACE, BODY_WORK_TOGGLE_TILE = ACTION_TOGGLE,
        BODY_WORK_FLIP_SIDE = ACTION_FLIP, BODY_BEAM_UP = ACTION_BEAM_IN, BODY_BUILD = ACTION_BUILD, BODY_TILE_MENU = ACTION_BUILD_MENU_TOGGLE,
        BODY_DECONSTRUCT = ACTION_DECONSTRUCT, BODY_COLLECT = ACTION_COLLECT, BODY_MINE = ACTION_MINE, BACK_TO_MAIN = ACTION_ZOOM_OUT,
        CONTROL_1_UP = ACTION_CTRL_CURSOR_UP, CONTROL_1_DOWN = ACTION_CTRL_CURSOR_DOWN;

    public const int TICK = 30;
    public const int LONG_TICK = 100;

    /// <summary>
    /// Starts a fresh menu display. With ProgramState.uiAnimation on, the tick count restarts at 0;
    /// otherwise it is set to MAX_TICKS so the animation counts as finished. Every action is then
    /// made available again.
    /// </summary>
    public static void Reset()
    {
        ticks = ProgramState.uiAnimation ? 0 : MAX_TICKS;
        for (int i = 0; i < MAX_ACTIONS; i++) { availableActions[i] = true; }
    }

    /// <summary>
    /// Advances the animation one step per call. After a Reset with animation on, it takes 128
    /// calls to reach MAX_TICKS, and further calls leave ticks at 128. If animation is switched off
    /// partway, the next call jumps straight to 128.
    /// </summary>
    public static void Tick()
    {
        if (ProgramState.uiAnimation)
        {
            if (ticks < MAX_TICKS)
            {
                ticks++;
                return;
            }
        }
        else { ticks = MAX_TICKS; }
    }

    /// <summary>
    /// Returns the Id of the first button, in array order, that ButtonVisible accepts and whose Key
    /// has its flag set in input, or -1 when none match. Only one match is reported even when
    /// several keys are down. Letters map to their own flags, arrow glyphs and ▲▼ to cursor flags,
    /// '`' to grave, '≤' to Backspace and ' ' to Space or Enter; any other character never matches.
    /// </summary>
    public static int GetAction(SdarsButton[] menu)
    {
        foreach (SdarsButton button in menu)
        {
            // Hidden buttons are skipped entirely, which lets a later button with the same key
            // take effect.
            if (SdarsButton.ButtonVisible(button))
            {
                if (
                    button.Key == 'a' && input.aKey
                || button.Key == 'b' && input.bKey
                || button.Key == 'c' && input.cKey
                || button.Key == 'd' && input.dKey
                || button.Key == 'e' && input.eKey
                || button.Key == 'f' && input.fKey
                || button.Key == 'g' && input.gKey
                || button.Key == 'h' && input.hKey
                || button.Key == 'i' && input.iKey
                || button.Key == 'j' && input.jKey
                || button.Key == 'k' && input.kKey
                || button.Key == 'l' && input.lKey
                || button.Key == 'm' && input.mKey
                || button.Key == 'n' && input.nKey
                || button.Key == 'o' && input.oKey
                || button.Key == 'p' && input.pKey
                || button.Key == 'q' && input.qKey
                || button.Key == 'r' && input.rKey
                || button.Key == 's' && input.sKey
                || button.Key == 't' && input.tKey
                || button.Key == 'u' && input.uKey
                || button.Key == 'v' && input.vKey
                || button.Key == 'w' && input.wKey
                || button.Key == 'x' && input.xKey
                || button.Key == 'y' && input.yKey
                || button.Key == 'z' && input.zKey
                || button.Key == '↑' && (input.upKey || input.wKey)
                || button.Key == '↓' && (input.downKey || input.sKey)
                || button.Key == '←' && (input.leftKey || input.aKey)
                || button.Key == '→' && (input.rightKey || input.dKey)
                || button.Key == '▲' && input.ctrlUpKey
                || button.Key == '▼' && input.ctrlDownKey
                || button.Key == '`' && input.gravKey
                || button.Key == '≤' && input.backSpaceKey
                || button.Key == ' ' && (input.spaceKey || input.enterKey)
                )
                {
                    lastAction = button.Id;
                    return button.Id;
                }
            }
        }
        // -1 can never be an action id, because ids start at 1, so callers can tell "no key" apart
        // from every real action.
        return -1;
    }

    /// <summary>
    /// Returns the width of the widest button as measured by SdarsButton.GetWidth, never less than
    /// 1; an empty menu gives 1.
    /// </summary>
    public static int GetMenuWidth(SdarsButton[] menu)
    {
        int width = 1;
        for (int i = 0; i < menu.Length; i++)
        {
            int buttonWidth = SdarsButton.GetWidth(menu[i]);
            if (buttonWidth > width) { width = buttonWidth; }
        }
        return width;
    }
}

/// <summary>
/// Story stage ids, numbered consecutively from 0 to 12.
/// </summary>
internal class StoryConstant
{
    public const int LOOKING_FOR_STATION = 0;
    public const int HAVE_FOUND_STATION = 1;
    public const int HAVE_BOUGHT_STUFF = 2;
    public const int MINE_ON_MINERAL = 3;
    public const int MINE_POWERED = 4;
    public const int REFINERY_BUILT = 5;
    public const int INTRO_COMPLETE = 6;
    public const int LOOKING_FOR_PIRATE_STATION = 7;
    public const int LOOKING_FOR_GROG = 8;
    public const int DISCOVERED_GROG_ENERGY_FUNNELS = 9;
    public const int DEALING_WITH_GROG = 10;
    public const int GROG_A_DESTROYED = 11;
    public const int GROG_B_DESTROYED = 12;
}

/// <summary>
/// Plays tones through a polling loop. Beep only records a tone and duration and raises a flag, and
/// the loop in Start plays the tone with Console.Beep and then clears the flag.
/// </summary>
internal class Beeper
{
    /// <summary>
    /// Start sets this to true itself and loops while it stays true, so clearing it before Start is
    /// called has no effect.
    /// </summary>
    public bool running = false;
    /// <summary>
    /// When false, Beep ignores every request.
    /// </summary>
    public bool on = false;
    /// <summary>
    /// Pending-tone flag, set by Beep and cleared by Start after the tone has played.
    /// </summary>
    public bool beep = false;
    public int tone;
    public int time;

    /// <summary>
    /// Blocks the calling thread until running is set to false, so it needs a thread of its own. It
    /// checks the flag repeatedly without waiting between checks.
    /// </summary>
    public void Start()
    {
        running = true;
        while (running)
        {
            if (beep)
            {
                // Console.Beep takes a frequency in hertz and a duration in milliseconds. The flag
                // is cleared only after the tone ends, so a request that arrives while a tone is
                // playing is cleared with it and never played.
                Console.Beep(tone, time);
                beep = false;
            }
        }
    }

    /// <summary>
    /// A second call before Start picks up the first one overwrites its tone and time, so only the
    /// newest request plays.
    /// </summary>
    public void Beep(int tone, int time)
    {
        if (on)
        {
            this.tone = tone;
            this.time = time;
            beep = true;
        }
    }
    /// <summary>
    /// The three cues all last 50 ms and differ only in frequency: 392 Hz for acknowledge, 349 Hz
    /// for message and 262 Hz for error.
    /// </summary>
    public void BeepAcknowledge()
    {
        Beep(392, 50);
    }

    public void BeepMessage()
    {
        Beep(349, 50);
    }

    public void BeepError()
    {
        Beep(262, 50);
    }
}

/// <summary>
/// Holds key flags for one frame: Start and Feed set them, other code reads them, and Reset clears
/// them. Nothing here clears a flag when a key is released.
/// </summary>
internal class Input
{
    public bool upKey = false;
    public bool downKey = false;
    public bool leftKey = false;
    public bool rightKey = false;
    public bool plusKey = false;
    public bool minusKey = false;
    public bool enterKey = false;
    public bool backSpaceKey = false;
    public bool spaceKey = false;
    public bool escapeKey = false;
    public bool gravKey = false;

    public bool aKey = false;
    public bool bKey = false;
    public bool cKey = false;
    public bool dKey = false;
    public bool eKey = false;
    public bool fKey = false;
    public bool gKey = false;
    public bool hKey = false;
    public bool iKey = false;
    public bool jKey = false;
    public bool kKey = false;
    public bool lKey = false;
    public bool mKey = false;
    public bool nKey = false;
    public bool oKey = false;
    public bool pKey = false;
    public bool qKey = false;
    public bool rKey = false;
    public bool sKey = false;
    public bool tKey = false;
    public bool uKey = false;
    public bool vKey = false;
    public bool wKey = false;
    public bool xKey = false;
    public bool yKey = false;
    public bool zKey = false;
    public bool ctrlUpKey = false;
    public bool ctrlDownKey = false;

    public bool oneKey = false;
    public bool twoKey = false;
    public bool threeKey = false;
    public bool fourKey = false;
    public bool fiveKey = false;
    public bool sixKey = false;
    public bool sevenKey = false;
    public bool eightKey = false;
    public bool nineKey = false;
    public bool zeroKey = false;
    public bool f1Key = false;
    public bool f2Key = false;
    public bool f3Key = false;
    public bool f4Key = false;
    public bool f5Key = false;

    /// <summary>
    /// Whether Control was held on the last key; Feed consults it for Up, Down, W and S.
    /// </summary>
    public bool ctrl = false;
    /// <summary>
    /// Character of the last key that was not on Feed's skip list. It keeps its old value after
    /// arrows, Enter, Escape, Backspace and the grave codes.
    /// </summary>
    public char typedKey;

    /// <summary>
    /// Loops forever reading keys without echoing them, so it must run on its own thread.
    /// </summary>
    public void Start()
    {
        while (true)
        {
            ConsoleKeyInfo key = Console.ReadKey(true);
            // The Control modifier is captured before Feed runs, because Feed uses it to choose
            // between the ctrl flags and the plain flags.
            // The frame holds the lock from processing to Input.Reset, so no key is lost between.
            lock (this)
            {
                ctrl = key.Modifiers.HasFlag(ConsoleModifiers.Control);
                // A Unix terminal gives the grave no key code (None); it is the log key, Oem3.
                Feed(key.Key == 0 && key.KeyChar == '`' ? 192 : (int)key.Key, key.KeyChar);
            }
        }
    }

    /// <summary>
    /// Turns one key code and its character into flags. Three switches run in turn, so a single
    /// code can set flags in more than one of them; 13, for instance, sets enterKey in both the
    /// second and the third. The typing step runs last.
    /// </summary>
    public void Feed(int characterCode, char character)
    {
        // The listed codes are control keys whose character is not text, so typedKey keeps its
        // previous value for them.
        switch (characterCode)
        {
            case 8: case 13: case 27: case 37: case 38: case 39: case 40: case 192: case 223: case 229: break;
            default:
                {
                    typedKey = character;
                    break;
                }
        }
        // Codes 10, 96 and 127 are handled here as Enter, grave and Backspace, alongside the cases
        // in the next switch.
        switch (characterCode)
        {
            case 10: case 13: //return on Windows/Mac are different sometimes
                enterKey = true; break;
            case 96: gravKey = true; break;
            case 127: backSpaceKey = true; break;
        }

        // Case labels are ConsoleKey values: 65 to 90 are A to Z, 48 to 57 are the top-row digits,
        // 96 to 105 are the number pad digits and 112 to 116 are F1 to F5.
        switch (characterCode)
        {
            case 112: f1Key = true; break;
            case 113: f2Key = true; break;
            case 114: f3Key = true; break;
            case 115: f4Key = true; break;
            case 116: f5Key = true; break;

            case 192: case 223: gravKey = true; break;

            // With Control held, Up sets ctrlUpKey instead of upKey. The same split applies to
            // Down, W and S below, so Ctrl+W never sets wKey.
            case 38: if (ctrl) { ctrlUpKey = true; } else { upKey = true; } break;
            case 40: if (ctrl) { ctrlDownKey = true; } else { downKey = true; } break;
            case 37: leftKey = true; break;
            case 39: rightKey = true; break;

            case 49: case 97: oneKey = true; break;
            case 50: case 98: twoKey = true; break;
            case 51: case 99: threeKey = true; break;
            case 52: case 100: fourKey = true; break;
            case 53: case 101: fiveKey = true; break;
            case 54: case 102: sixKey = true; break;
            case 55: case 103: sevenKey = true; break;
            case 56: case 104: eightKey = true; break;
            case 57: case 105: nineKey = true; break;
            case 48: case 96: zeroKey = true; break;

            case 65: aKey = true; break;
            case 66: bKey = true; break;
            case 67: cKey = true; break;
            case 68: dKey = true; break;
            case 69: eKey = true; break;
            case 70: fKey = true; break;
            case 71: gKey = true; break;
            case 72: hKey = true; break;
            case 73: iKey = true; break;
            case 74: jKey = true; break;
            case 75: kKey = true; break;
            case 76: lKey = true; break;
            case 77: mKey = true; break;
            case 78: nKey = true; break;
            case 79: oKey = true; break;
            case 80: pKey = true; break;
            case 81: qKey = true; break;
            case 82: rKey = true; break;
            case 83: if (ctrl) { ctrlDownKey = true; } else { sKey = true; } break;
            case 84: tKey = true; break;
            case 85: uKey = true; break;
            case 86: vKey = true; break;
            case 87: if (ctrl) { ctrlUpKey = true; } else { wKey = true; } break;
            case 88: xKey = true; break;
            case 89: yKey = true; break;
            case 90: zKey = true; break;

            case 13: case 229: enterKey = true; break;
            case 8: backSpaceKey = true; break;
            // Plus and minus come from either the number pad or the main row.
            case 107: case 187: plusKey = true; break;
            case 109: case 189: minusKey = true; break;
            case 32: spaceKey = true; break;
            case 27: escapeKey = true; break;
        }
        // While ProgramState.typing is on, the key also edits ProgramState.typedString. ResetMin
        // then clears the letter, digit, space, plus, minus and backspace flags so typed text does
        // not also trigger menu shortcuts, while Enter, arrows, Escape, grave and F-keys stay set.
        if (ProgramState.typing && character != 9786)
        {
            // Codes 96, 10 and 13 leave the text unchanged, though the flags are still trimmed
            // below.
            if (characterCode != 96 && characterCode != 10 && characterCode != 13)
            {
                // Both 127 and 8 delete the last character, and deleting from an empty string does
                // nothing.
                if (characterCode == 127)
                {
                    if (ProgramState.typedString.Length > 0)
                    {
                        ProgramState.typedString = ProgramState.typedString.Substring(0,
                                ProgramState.typedString.Length - 1);
                    }
                }
                else if (characterCode != 13 && characterCode != 27 && characterCode != 37
                    && characterCode != 38 && characterCode != 39 && characterCode != 40
                    && characterCode != 192 && characterCode != 223 && characterCode != 229)
                {
                    if (characterCode == 8)
                    {
                        if (ProgramState.typedString.Length > 0)
                        {
                            ProgramState.typedString = ProgramState.typedString.Substring(0,
                                    ProgramState.typedString.Length - 1);
                        }
                    }
                    else if (ProgramState.typedString.Length < 128)
                    {
                        // Text is capped at 128 characters and limited to letters, digits, space
                        // and the listed punctuation. For example, typing 'q' with 127 characters
                        // present appends it to reach 128; the next letter is dropped, but
                        // Backspace still works.
                        if (Char.IsLetter(typedKey) || Char.IsNumber(typedKey) || typedKey == ' '
                            || typedKey == '-' || typedKey == '.' || typedKey == ',' || typedKey == '?'
                            || typedKey == '!' || typedKey == '&' || typedKey == '%' || typedKey == '@'
                            || typedKey == '/' || typedKey == '*' || typedKey == '(' || typedKey == ')')
                        {
                            ProgramState.typedString += typedKey.ToString();
                        }
                    }
                }
            }
            // Runs for every key while typing. For example, pressing Q appends 'q' and then clears
            // qKey, so GetAction on a menu with Quit on 'q' returns -1.
            ResetMin();
        }
    }

    /// <summary>
    /// True when any key flag is set; ctrl and typedKey are not counted.
    /// </summary>
    public bool GetAnyKey()
    {
        return aKey || bKey || cKey || dKey || eKey || fKey || gKey || hKey || iKey
            || jKey || kKey || lKey || mKey || nKey || oKey || pKey || qKey || rKey || sKey
            || tKey || uKey || vKey || wKey || xKey || yKey || zKey
            || oneKey || twoKey || threeKey || fourKey || fiveKey || sixKey || sevenKey
            || eightKey || nineKey || zeroKey
            || spaceKey || plusKey || minusKey || enterKey || backSpaceKey || escapeKey || gravKey
            || upKey || downKey || leftKey || rightKey || ctrlUpKey || ctrlDownKey
            || f1Key || f2Key || f3Key || f4Key || f5Key;
    }

    /// <summary>
    /// Clears the flags that typing can turn into text and leaves Enter, arrows, Escape, grave and
    /// F-keys set. Feed uses it while typing, and Reset builds on it.
    /// </summary>
    private void ResetMin()
    {
        plusKey = minusKey = backSpaceKey = spaceKey
            = aKey = bKey = cKey = dKey = eKey = fKey = gKey = hKey = iKey = jKey = kKey = lKey
            = mKey = nKey = oKey = pKey = qKey = rKey = sKey = tKey = uKey = vKey = wKey = xKey
            = yKey = zKey
            = oneKey = twoKey = threeKey = fourKey = fiveKey = sixKey = sevenKey = eightKey
            = nineKey = zeroKey
            = ctrlUpKey = ctrlDownKey
            = false;
    }

    /// <summary>
    /// Clears every key flag except ctrl and typedKey, so a key press stays visible only until the
    /// next Reset.
    /// </summary>
    public void Reset()
    {
        ResetMin();
        enterKey = upKey = downKey = leftKey = rightKey = escapeKey = gravKey
            = f1Key = f2Key = f3Key = f4Key = f5Key = false;
    }
}
