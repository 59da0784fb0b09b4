/// <summary>
/// Something the player unlocks (bike, rider, online loadout item): its name, picture and the condition that locks it.
/// </summary>
public interface IUnlockable
{
    string ItemName { get; }
    SpriteReference Sprite { get; }
    LockCondition LockCondition { get; }
}
