/**
 * Types of abilities.
 */
namespace zenvelin.sbr2 {
    /// <summary>
    /// Fifteen slots valued 0 to 14 by declaration order, Action0 being 0.
    /// </summary>
    public enum SlotCategory { Action0, Action1, Action2, Bike0, Bike1, Bike2, Control0, Control1, Control2, Control3, Ability, Consumeable, Map, Decoration, Paint }
}
