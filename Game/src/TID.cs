namespace Game
{
    /// <summary>
    /// The sequence ids a character's skills play under (a skill's SkillID names one), as the
    /// bloom overrides name them; None when the character plays no named sequence.
    /// </summary>
    public enum TID
    {
        None,
        Skill_1,
        Skill_1_awakened,
        Skill_4,
        Skill_4_awakened,
        Skill_4_VFX,
        Skill_8,
        Skill_8_DoT,
        Skill_9,
        Skill_10_DoT,
        Skill_10_DoT_awakened,
        Skill_13,
        Skill_15_DoT,
        Skill_16,
        Skill_16_awakened,
        Skill_17_HoT,
        Skill_21,
        Skill_21_awakened,
        Skill_21_VFX,
        Skill_22,
        Skill_22_HoT,
        Skill_23_awakened,
        Skill_28,
        Skill_32,
        Skill_32_HoT,
        Skill_42,
        Skill_42_awakened,
        Skill_52,
        Skill_60,
        Skill_60_awakened,
        Skill_60_VFX,
        Skill_62,
        Skill_63,
        Skill_63_DoT,
        Skill_63_DoT_awakened,
        Skill_65_VFX,
        Take_Hit_VFX,
    }
}
