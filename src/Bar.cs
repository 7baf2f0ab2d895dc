using UnityEngine;

public class Bar : MonoBehaviour
{
	public int pcur;
	private int pmax = 100;

	public void SetMax(int max)
	{
		pmax = max;
		SetCurrent(pcur);
	}

	// The bar is drawn at full length for pmax, so its x scale shows pcur against it.
	public void SetCurrent(int cur)
	{
		pcur = cur;
		transform.localScale = new Vector3((float)pcur / pmax, transform.localScale.y, transform.localScale.z);
	}
}
