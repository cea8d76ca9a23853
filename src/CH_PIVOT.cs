using UnityEngine;

[System.Serializable]
public class CH_PIVOT : MonoBehaviour
{
    public enum TYPE
    {
        /// <summary>
        /// Unlike CH_ANI_PIVOT.TYPE, UNKNOWN is 0 here, so an unset type field reads UNKNOWN.
        /// </summary>
        UNKNOWN = 0
        , BACK_HEAD_CAM     //카메라가 추적할 타입
        , EYE               //모니터 비유 (시야 체크시 사용)
        , DEFAULT_GUN_NOZZLE //가젯, 총등 기타 무기의 노즐 역할
        , HAND_GRIP_RIGHT   //오른손
        , HAND_GRIP_LEFT    //왼손
    }
    public TYPE type;

}
