/*
 * Plays a loading animation. Every 0.2 seconds it shows the next object in loading_object, and
 * once all are shown it hides them and starts over.
 */
using UnityEngine;

public class UILoading : MonoBehaviour
{
	[SerializeField]
	GameObject[] loading_object;
	//初始化变量
	private float Duration_Single = 0.2f;
	private float clock;
	private int index;
	void Start()
	{
		for (int i = 0; i < loading_object.Length; i++) {
			loading_object[i].SetActive(false);
		}
		index = 0;
	}
	//刷新
	void Update()
	{
		// clock starts at 0, so the first object appears on the first frame.
		clock -= Time.deltaTime;
		if(clock<0)
		{
			if(index>= loading_object.Length)
			{
				for (int i = 0; i < loading_object.Length; i++) {
					loading_object[i].SetActive(false);
				}
				index = 0;
			}else
			{
				loading_object[index].SetActive(true);
				index++;
			}
			clock = Duration_Single;
		}

	}

}
