using UnityEngine;

/// <summary> The banner of a finished battle or location: shows the object of the result (victory, defeat, flee). </summary>
public class ResultObject : AbstractUIItem
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<ResultObject>();

	[SerializeField] private GameObject victoryObject = null;
	[SerializeField] private GameObject defeatObject = null;
	[SerializeField] private GameObject fleeObject = null;

	public void Show(EResultType resultType)
	{
		logger.Info("Result: " + resultType);
		SetActive(victoryObject, resultType == EResultType.VICTORY);
		SetActive(defeatObject, resultType == EResultType.DEFEAT);
		SetActive(fleeObject, resultType == EResultType.FLEE);
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private static void SetActive(GameObject go, bool value)
	{
		if (go != null)
		{
			go.SetActive(value);
		}
	}
}
