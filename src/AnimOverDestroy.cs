using UnityEngine;
using System.Collections;

public class AnimOverDestroy : MonoBehaviour {

	private Animator anim;

	void Awake(){
		anim = GetComponentInChildren<Animator>();
	}

	void OnEnable(){
		StartCoroutine(AnimSync());
	}

	/// <summary>
	/// Polls layer 0 until its current state reaches one full play (normalizedTime 1.0), then
	/// destroys the object; a looping state keeps counting past 1, so it still ends.
	/// </summary>
	IEnumerator AnimSync(){

		// 애니메이션 이벤트 함수가 FixedUpdate에서 돌기떄문에- 강제로 실행시 FixedUpdate 주기가 오기전에 끝날수도있다
		// 한 프레임쉬어준다음 시작
		yield return null;

		// Checked every frame; the object is destroyed only from this loop.
		while(true){
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			if (info.normalizedTime >= 1.0f){
				break;
			}
			yield return null;
		}
		Destroy(gameObject);
	}

}
