using UnityEngine;


[System.Serializable]
public class PointedSameWay : MonoBehaviour
{
    public Transform target;


    // Use this for initialization
    public void Start()
    {

    }

    // Update is called once per frame
    public void Update()
    {
        Vector3 targetDir = target.position - transform.position;


        float angle = Vector3.Angle(targetDir, transform.forward);

        print("Angle is " + angle + " at : " + Time.time);


    }


}
