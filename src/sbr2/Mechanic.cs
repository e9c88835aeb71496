namespace zenvelin.sbr2
{
    /**
     * Ids for all available abilites. Order is important, Mechanic interface must be implemented by objects in same order.
     * Mechanics can ( > -1) or can NOT (-1) be upgraded.
     */
    public enum Mechanic
    {
        // Basic Controls
        SpeedRight, SpeedLeft, TiltForward, TiltBackward, Brake,

        // Active Mechanics
        Jump, Boost, Rocket, ForceField, Size, Glider, Dash, Teleport, Stop,
        /* Deactivated */ Bounce = 15, 
        /// <summary>
        /// Stop is 13 and Bounce is fixed at 15, so no member has the value 14. Jetpack becomes 16,
        /// and every later member sits one above its position in the list.
        /// </summary>
        Jetpack,

        // Ability Mechanics
        Eject, NoCrashHelmet, Magnet, Freeze, Gravity, TimeMachine,
        
        // Bonus Mechanics
        CoinsPlusPercentage, XPPlusPercentage, GemsPlusPercentage, ShardsPlusPercentage, TournamentChipsPlusPercentage,
        
        // Gear for Suit
        JumpForcePlus, JumpInAir, 
        // Booster
        BoosterFullAtStart, BoosterRewardForStuntsPlus, BoosterRewardPlusPercentage, BoosterDuration, BoosterDurationPlus, BoosterExtraImpulseForce, 
        // Glider
        GravityImmunity, GliderForceX, GliderForceY, GliderExtraForceX, GliderExtraForceY, GliderSpeedIncrease,        
        // Rocket
        RocketsFullAtStart, RocketSlowMotion,
        // Jetpack
        JetpackDuration, JetpackFullAtStart, JetpackDurationPlus, JetpackRewardPlusPercentage,
        // Teleport
        TeleportDistance, TeleportDistancePlus, TeleportSlowMotion, TeleportFullAtStart,
        // Magnet
        MagnetRadiusPlus,
        // Freezer
        FreezeImmunity,

        // Gear for Bike
        BikeMaxVelocity, BikeMaxMotorTorque, BikeMoveRotation, BikeMoveRotationPlus, BikeTorqueForce,

        // Consumables
        Map,

        // Gear for Suit
        MagnetRadiusPlusExtra,

        // Gear for Bike
        ForceFieldDurationExtra, CloudWheels,

        // Decorations (Drops)
        DecoDrop1, DecoDrop2, DecoDrop3, DecoDrop4, DecoDrop5,

        // Decorations (Shop)
        DecoShop1, DecoShop2, DecoShop3,

        // Paint
        Paint1, Paint2, Paint3, Paint4, Paint5, Paint6, Paint7, Paint8, Paint9, 
        /// <summary>
        /// Adding members only after Paint20 keeps all existing values. Inserting one earlier
        /// shifts every member that follows.
        /// </summary>
        Paint10, Paint11, Paint12, Paint13, Paint14, Paint15, Paint16, Paint17, Paint18, Paint19, Paint20
    };
}
