using UnityEngine;

public class ProgressBarTimer : MonoBehaviour
{
    UISlider m_Slider;

    /// <summary>
    /// Moves the slider from InitValue to FinalValue over MaxTime seconds, then stops.
    /// </summary>
    public float InitValue = 0;
    public float FinalValue = 1;
	public float m_Timer = 0;
	public float MaxTime = 30;

	public bool Enable = true;


	void Start()
	{
		m_Slider = GetComponent<UISlider>();
	}

	void Update()
	{
		if( Enable )
		{
			m_Timer += Time.deltaTime;

			if( m_Timer > MaxTime )
			{
				m_Timer = MaxTime;

				Enable = false;

			}

			m_Slider.value = Mathf.Lerp( InitValue, FinalValue, m_Timer/MaxTime );

			// The timer is reset after stopping, once the final frame has set the slider to
			// FinalValue.
			if( !Enable )
				m_Timer = 0;
		}
		else
		{}
	}
}
