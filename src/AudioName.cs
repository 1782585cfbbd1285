/// <summary>
/// String keys for music and sound effects that callers pass to AudioManager, as the smelting
/// window does with mineral, chain, solution and melting. The two music_ keys come first. The
/// sound_ keys follow in loose groups: forge steps, battle results and weapon hits, forge
/// animations, weapon part sounds and item pickups. AudioManager receives the string itself, so
/// renaming a field changes nothing at runtime, but editing a value changes what is requested.
/// Several names differ from their values: shop is sound_shopopen, drawbow12 is sound_bow12 and
/// acquireskill is sound_acquireskills.
/// </summary>
public class AudioName
{
    public const string game = "music_game";
    public const string war = "music_war";
    public const string level = "sound_level";
    public const string task = "sound_task";
    public const string reward = "sound_reward";
    public const string button01 = "sound_button01";
    public const string button02 = "sound_button02";
    public const string mineral = "sound_mineral";
    public const string melting = "sound_melting";
    public const string melting_speed = "sound_melting_speed";
    public const string chain = "sound_chain";
    public const string solution = "sound_solution";
    public const string forge = "sound_forge";
    public const string forging = "sound_forging";
    public const string exhibition = "sound_exhibition";

    public const string victory = "sound_victory";
    public const string defeat = "sound_defeat";
    public const string mission = "sound_mission";
    public const string hurt = "sound_hurt";
    public const string hurt01 = "sound_hurt01";
    /// <summary>
    /// shop and the other static fields are ordinary static fields, not constants. They are read at
    /// runtime, can be reassigned, and cannot be used as switch case labels.
    /// </summary>
    public static string shop = "sound_shopopen";
    public const string sword = "sound_sword01";
    public const string bow = "sound_bow01";
    public const string spear = "sound_spear01";
    public const string shield = "sound_shield01";
    public const string axe = "sound_axe01";
    public const string mace = "sound_mace01";
    public static string door = "sound_doorclose";
    public static string horn = "sound_horn";
    public static string sound_taskcomplete = "sound_taskcomplete";
    public static string dropmineral = "sound_dropmineral";
    public const string weaponbreak = "sound_weaponbreak";
    public const string scrapping = "sound_scrapping";
    public static string swordtrans = "sound_swordtrans";

    public static string swordforge2 = "sound_swordforge2";
    public static string swordforge1 = "sound_swordforge1";
    public static string swordattack02 = "sound_swordattack02";
    public static string swordattack01 = "sound_swordattack01";
    public static string drawbow12 = "sound_bow12";
    public static string drawbow21 = "sound_bow21";

    public const string cannon = "sound_cannon";

    public const string part_guard = "sound_part_guard";
    public const string part_grip = "sound_part_grip";
    public const string part_cap = "sound_part_cap";
    public const string part_pole = "sound_part_pole";
    public const string part_arrow = "sound_part_arrow";
    public const string part_painting = "sound_part_painting";
    public const string part_shield = "sound_part_shield";
    public const string acquireskill = "sound_acquireskills";
    public const string bag = "sound_bag";
    public const string drawing = "sound_drawing";
    public const string gold = "sound_gold";
    public const string open = "sound_open";

}
