using UnityEngine;
using UnityEngine.UI;


public class PortraitToggleGroupFade : MonoBehaviour
{
	/// <summary>
	/// Child 0 of each toggle is treated as an overlay. It is shown for toggles that are off, or
	/// for toggles that are on when reverse is set.
	/// </summary>
	public Toggle[] toggleElement; 
	public bool reverse; 

    private void OnEnable()
    {
        ToggleClicked();
    }

    // Start is called before the first frame update
    void Start()
	{
    }

    // Update is called once per frame
    void Update()
	{
		
	}

	public void ToggleClicked()
	{

		for (int i = 0; i < toggleElement.Length; i++)
		{


			if (!reverse)
				toggleElement[i].transform.GetChild(0).gameObject.SetActive(!toggleElement[i].isOn);
			else
				toggleElement[i].transform.GetChild(0).gameObject.SetActive(toggleElement[i].isOn);

		}
	  	 
	}
}
