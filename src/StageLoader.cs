/*
 * Keeps one loader and its three stage objects alive across scene loads. Keys 1 to 3 reload the
 * active scene and show only the matching stage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageLoader : MonoBehaviour
{
	private static StageLoader _loader;
	
	public GameObject _stage1;
	public GameObject _stage2;
	public GameObject _stage3;
	
	private void Awake()
	{
	    // A copy created by a scene reload destroys itself and its own stage objects, leaving the
	    // persistent set.
	    if (_loader != null)
		{
			Object.Destroy(gameObject);
			Object.Destroy(_stage1);
			Object.Destroy(_stage2);
			Object.Destroy(_stage3);
			return;
		}
		_loader = this;
		
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(_stage1);
		DontDestroyOnLoad(_stage2);
		DontDestroyOnLoad(_stage3);
	}
	
	private void ResetValues()
	{
		// The reload completes on a later frame, while the SetActive calls after it act at once on
		// the persistent stages, so the choice survives the reload.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			ResetValues();
			_stage1.SetActive(true);
			_stage2.SetActive(false);
			_stage3.SetActive(false);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			ResetValues();
			_stage1.SetActive(false);
			_stage2.SetActive(true);
			_stage3.SetActive(false);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			ResetValues();
			_stage1.SetActive(false);
			_stage2.SetActive(false);
			_stage3.SetActive(true);
		}
		
	}
	
}
