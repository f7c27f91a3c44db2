using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Draws the aim line of a ShooterIndicator from its key points.
    /// </summary>
    public interface IShooterIndicatorDrawer
    {
        void StartDraw();

        void StopDraw();

        void OnRefresh(ShooterIndicator indicator);

        void SetColor(Color color);
    }
}
