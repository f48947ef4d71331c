/*
 * Enumerates the kinds of pick-up items: wider clip, health, money and scope.
 */
namespace ZombieHunter
{
    public enum PickUpType
    {
        WideClip,

        Health,

        money,

        SemiAutoScope,
    }
}
