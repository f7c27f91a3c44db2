namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Score of the current play. It restarts at 0 on every game start and shows each change in
    /// the play scene UI.
    /// </summary>
    public class BubbleScoreManager : BaseGameService
    {
        public int Score { get; private set; }

        public override void OnFinishSetup()
        {
            base.OnFinishSetup();
            OnEvent<OnGameStartEvent>().Subscribe(OnGameStart);
        }

        void OnGameStart(OnGameStartEvent e)
        {
            Score = 0;
        }

        public void AddScore(int score)
        {
            Score += score;
            GamePlayScene.Instance.playSceneUI.UpdateBubbleScore();
        }
    }
}
