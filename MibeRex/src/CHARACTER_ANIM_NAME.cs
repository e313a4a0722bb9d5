/// <summary>
/// The character card's animations, played through GameGUIManager.PlayCharacterAnimation.
/// </summary>
public enum CHARACTER_ANIM_NAME
{
    START,
    IDLE,
    BORING,
    COMBO,
    GAME_CLEAR,
    GAME_OVER,
    STAR,
    BOSS_STAGE_IDLE,
    ATTACK_BOSS,
    DAMAGE,
    ACTIVE_SKILL,
    LAST_TURN,
}
