// Stand-in for the IronSource SDK's rewarded placement. The stand-in SDK rewards nothing, so none
// is ever made.
public class IronSourcePlacement
{
    private string rewardName;
    private int rewardAmount;

    public string getRewardName()
    {
        return rewardName;
    }

    public int getRewardAmount()
    {
        return rewardAmount;
    }
}
