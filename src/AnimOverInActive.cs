using UnityEngine;
using System.Collections;

public class AnimOverInActive : MonoBehaviour {

	private Animator anim;

	void Awake(){
		anim = GetComponentInChildren<Animator>();
	}

	void OnEnable(){
		StartCoroutine(AnimSync());
	}

	/// <summary>
	/// Same wait as the destroying variant, but only deactivates, so the object can be re-enabled
	/// and run the wait again from OnEnable.
	/// </summary>
	IEnumerator AnimSync(){

		// 애니메이션 이벤트 함수가 FixedUpdate에서 돌기떄문에- 강제로 실행시 FixedUpdate 주기가 오기전에 끝날수도있다
		// 한 프레임쉬어준다음 시작
		yield return null;

		while(true){
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			if (info.normalizedTime >= 1.0f){
				break;
			}
			yield return null;
		}
		gameObject.SetActive(false);
	}

}
