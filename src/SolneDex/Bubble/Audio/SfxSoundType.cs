namespace SolneDex.Bubble.Audio
{
    /// <summary>
    /// A sound effect; the member name is the Fabric event name. Sounds are numbered from 1 and
    /// End marks "no sound".
    /// </summary>
    public enum SfxSoundType
    {
        Sfx_Generic_Button_1 = 1,
        Sfx_Show_Dialog,
        Sfx_Dialog_Win,
        Sfx_Win_A_Prize,
        Sfx_Win_Star_Down,
        Sfx_Get_Star_01,
        Sfx_Get_Star_02,
        Sfx_Get_Star_03,
        Sfx_Game_Win,
        Sfx_Game_Lose,
        Sfx_Game_Lose_2,
        Sfx_Match_Success_Few,
        Sfx_Match_Success_Medium,
        Sfx_Match_Success_Large,
        Sfx_Match_Fail,
        Sfx_Explosion,
        Sfx_Award_Bubble,
        Sfx_Bubble_Swipe,
        Sfx_Chameleon_Color,
        Sfx_Collect_Diamon,
        Sfx_Generate_Bubble,
        Sfx_Magic_Bottle,
        Sfx_Skill_Assimilate,
        Sfx_Wood_Break,
        End,
    }
}
