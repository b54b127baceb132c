using UnityEngine;

/// <summary>
/// 무한돌림판에서 돌림판 내부의 각 에그들을 컨트롤하는 스크립트.
/// </summary>
public class RoulettEggController : MonoBehaviour
{
	/// <summary>
	/// Empty Unity callbacks; no per-frame work happens for these eggs.
	/// </summary>
	private void Start ()
	{

	}
	
	private void Update ()
	{

	}
}
