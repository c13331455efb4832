using UnityEngine;
using System.Collections;
using System.Linq;


/// <summary>
/// 이름 같은 애들에게만 적용되어 있음
/// </summary>

public class TreeCollectTween
{  
	public static float ANGLE_MIN_ROTATE = 7f, ANGLE_MAX_ROTATE = 12.0f;
	public static float ROTATE_TIME_MIN = 1.75f, ROTATE_TIME_MAX = 3.0f;
	public static float MIN_SCALE = -0.075f, MAX_SCALE = -0.025f;
	static float curTime = 0f;


	//rotate 처리해야할 리소스
	static string[] RotateArray = { "5", "8", "9", "10",  // 복주머니, 호박, 웨딩, 한복
									"220", "221", "222", "223", "224", "225", "278", "279",  "280", // 시간제한지형  모두
									"330", "349", "350", "351", "793", "795", "796",     // 할로윈 모두
									"799", "872", "874", "875",       // 이눈또치 모두  -- 872 같은 경우 위, 아래 이동 모션은 빠짐
									"1052", "1053", "1054", "1055", "1056", "1057",      // 애니멀 팝, 발렌타인지형 제외 (스케일 모션 구별되어 있음)
									"1243", "1244", "1245",           // 봄맞이 지형
									"1438", "1439", "1440",           // 아마존 지형
									"1611", "1612", "1613",           // 아일랜드 지형
									"1732", "1733", "1734",           // 할로윈2 지형
									"1744", "1745", "1746",           // 크리스마스2 지형
	};

	//해당 함수 외에 다른 곳에서는 call하면 안됨
	public static void AnimateResource(GameObject go)
	{  
		// The lookup key is the parent's name, so the object must have a parent.
		string name = go.transform.parent.name;
		// TrimEnd removes any trailing characters from the set ( C l o n e ), not the exact
		// suffix. This only works because the names here are digits.
		name = name.TrimEnd ("(Clone)".ToCharArray ());

		if (RotateArray.Contains (name)) {
			// These shared statics are reset on every call, so each branch picks its ranges
			// regardless of what the previous call used.
			ROTATE_TIME_MIN = 1.75f;
			ROTATE_TIME_MAX = 3.0f;

			MIN_SCALE = -0.075f;
			MAX_SCALE = -0.025f;
		
			RotateResource (go);
		}
		else
		{
			ROTATE_TIME_MIN = 1.0f;
			ROTATE_TIME_MAX = 1.5f;

			MIN_SCALE = -0.1f;
			MAX_SCALE = -0.05f;
		
			ScaleResource (go);
		}

	}

	static void RotateResource(GameObject go)  // 회전 모션
	{	Hashtable args = new Hashtable();

        float angleRotate = UnityEngine.Random.Range(ANGLE_MIN_ROTATE, ANGLE_MAX_ROTATE);
        // The int overload excludes the upper bound, so this gives 0 or 1, an even chance of
        // either direction.
        int CCW = UnityEngine.Random.Range(0, 2);
		angleRotate = (CCW == 0) ? (angleRotate) : (-angleRotate);

        float time = UnityEngine.Random.Range(ROTATE_TIME_MIN, ROTATE_TIME_MAX);
		curTime = time;

		args.Add("z", angleRotate);
		args.Add("islocal", false);
		args.Add("time", time);
		args.Add("easetype", iTween.EaseType.easeInOutElastic);

		iTween.PunchRotation(go, args);
	}

	static void ScaleResource(GameObject go)    // 크기로 변하는 모션
	{   
		Hashtable args = new Hashtable();

		// Both bounds are negative, so the punch always squashes the object vertically, never
		// stretches it.
		float scaleY = UnityEngine.Random.Range(MIN_SCALE, MAX_SCALE);
		curTime = UnityEngine.Random.Range(ROTATE_TIME_MIN, ROTATE_TIME_MAX);

		args.Add("y", scaleY);
		args.Add("islocal", true);
		args.Add("time", curTime);
		args.Add("easetype", iTween.EaseType.easeInOutBounce);

		iTween.PunchScale(go, args);
	}

}
