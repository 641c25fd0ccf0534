/// <summary>A rewarded-ad popup that reports how far the player got in watching.</summary>
public interface IAppEventAdWatchingFunnel
{
    void SendAppEventAdWatchingFunnel(int beforeLife, AppEventManager.AdCompletedStepReached step);
    void SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached step);
}
