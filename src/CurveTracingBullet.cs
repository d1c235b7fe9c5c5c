/*
 * Builds a randomized curved path from a start point to a target and samples it over time to place
 * a projectile. Initialize must run first: targets nearer than scope get three control points and
 * farther ones get four. The inner points are jittered within configured ranges, and the path
 * lasts distance divided by speed. Each update adds the frame time to an accumulated clock before
 * sampling, and CheckPathOver tests that clock against the path.
 */
using UnityEngine;

using ZPStudio;


[System.Serializable]
public class CurveTracingBullet
{
    public AnimationCurve speedChangeCurve;
    public float scope = 30f;

    public  FangAnOne one;

    public FangAnTwo two;

    CurvePath mPath;

    float lifeTime;

    public void Initialize(Vector3 selfPos, Vector3 targetPos, float flySpeed)
    {
        lifeTime = 0;

        float dis = Vector3.Distance(targetPos, selfPos);

        // For a target 40 units away at flySpeed 20, the path lasts 2 seconds.
        float pathLifeTime = dis / flySpeed;

        Vector3[] pathPoints = null;

        if (dis < scope)
        {
            pathPoints = new Vector3[3];
            pathPoints[1] = Vector3.Lerp(selfPos, targetPos, UnityEngine.Random.Range(one.pointScopeStart, one.pointScopeEnd));
            pathPoints[1].x += one.xRange * UnityEngine.Random.Range(-1f, 1f);
            pathPoints[1].y += one.yRange * UnityEngine.Random.Range(-1f, 1f);
            pathPoints[1].z += one.zRange * UnityEngine.Random.Range(-1f, 1f);
        }
        else
        {
            pathPoints = new Vector3[4];
            pathPoints[1] = Vector3.Lerp(selfPos, targetPos, two.point1Scope);
            pathPoints[1].x += two.xRange * UnityEngine.Random.Range(-1f, 1f);
            pathPoints[1].y += two.yRange * UnityEngine.Random.Range(-1f, 1f);
            pathPoints[1].z += two.zRange * UnityEngine.Random.Range(-1f, 1f);

            pathPoints[2] = Vector3.Lerp(selfPos, targetPos, two.point2Scope);
            pathPoints[2].x += two.xRange * UnityEngine.Random.Range(-1f, 1f);
            pathPoints[2].y += two.yRange * UnityEngine.Random.Range(-1f, 1f);
            pathPoints[2].z += two.zRange * UnityEngine.Random.Range(-1f, 1f);
        }

        // The ends are filled last so they overwrite nothing: index 0 is the start and the final
        // index is the target, for either point count.
        pathPoints[0] = selfPos;
        pathPoints[pathPoints.Length - 1] = targetPos;



        mPath = new CurvePath(pathLifeTime, pathPoints, speedChangeCurve);

    }

    public Vector3 UpdateBulletTarget(Vector3 targetPos, float dt)
    {
        lifeTime += dt;
        // Moving the end point on every call lets the curve follow a moving target, while
        // UpdateBulletDirection keeps the original end.
        mPath.AdjustEndPoint(targetPos);
        return mPath.GetPositionAtTime(lifeTime);
    }

    public Vector3 UpdateBulletDirection(float dt)
    {
        lifeTime += dt;
        return mPath.GetPositionAtTime(lifeTime);
    }


    public bool CheckPathOver()
    {
        return mPath.IsOver(lifeTime);
    }

}
