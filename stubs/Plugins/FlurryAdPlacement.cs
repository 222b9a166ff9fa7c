// Stand-in for the Flurry Android analytics/ads plugin's ad placement enum (plugin not included in the project).
public enum FlurryAdPlacement
{
	Interstitial
}
