/*
 * Twelve categories valued by order; Undefined is 7, so the default is Controls.
 */
namespace zenvelin.sbr2
{
    public enum MechanicCategory { Controls, Active, Helmet, Suit, Bike, Bonus, Ability, Undefined, Consumeable, Map, Decoration, Paint }
}
