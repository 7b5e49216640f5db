/// <summary>
/// Plain holder for four medal time thresholds, which are not serialized or set here.
/// </summary>
public class StageTimes
{
	public float _platinumTime;

	public float _goldTime;

	public float _silverTime;

	public float _bronzeTime;
}
