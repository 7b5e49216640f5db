/*
 * After the first frame has rendered, so TextMeshPro has created its sub-mesh children, finds the
 * first direct child with a TMP_SubMeshUI. It moves that child to be the first sibling and gives
 * it an Unmask component. When no such child exists, nothing changes.
 */
using Coffee.UIExtensions;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EncoreUnmaskBanner : MonoBehaviour
{
	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		FixTmpSubmeshes();
	}

	private void FixTmpSubmeshes()
	{
		TMP_SubMeshUI subMesh = null;
		foreach (Transform child in base.transform)
		{
			subMesh = child.GetComponent<TMP_SubMeshUI>();
			if (subMesh)
			{
				break;
			}
		}
		if (subMesh)
		{
			subMesh.transform.SetAsFirstSibling();
			subMesh.gameObject.AddComponent<Unmask>();
		}
	}
}
