/*
 * Angle helpers for placing battle objects on the XZ ground plane: a rotation about the up axis
 * that turns an object toward a point, the signed angle between two XZ vectors, atan2 in degrees,
 * and where a ray meets a circle centered on the world origin.
 */
using UnityEngine;

namespace battle {
    public class StaticFunctionBattle
    {
        static public Quaternion CalcQuaternionDirectionToPositionXZ(GameObject obj, Vector3 pos)
        {
            // Height is dropped from both vectors, so only yaw is measured; the result is a turn
            // relative to the object's current facing, not an absolute heading.
            Vector3 origin_clopne = obj.transform.TransformDirection(Vector3.forward);
            Vector3 origin_clone_xz = new Vector3(origin_clopne.x, 0.0f, origin_clopne.z);
            Vector3 direction = pos - obj.transform.position;
            Vector3 direction_xz = new Vector3(direction.x, 0.0f, direction.z);
            return Quaternion.AngleAxis(CalcVectorXZ2Angle(origin_clone_xz, direction_xz), Vector3.up);
        }
        // XZ平面ベクトル2つ間の角度 to_vec - from_vec
        static public float CalcVectorXZ2Angle(Vector3 from_vec, Vector3 to_vec)
        {
            Vector2 vec0 = new Vector2(from_vec.x, from_vec.z);
            Vector2 vec1 = new Vector2(to_vec.x, to_vec.z);
            vec0.Normalize();
            vec1.Normalize();
            // The dot and 2D cross of unit vectors give the cosine and sine of the angle between
            // them; from +X to +Z gives x 0 and y 1, atan2 90, returned as -90. A zero-length
            // input normalizes to zero and gives 0.
            float x = vec0.x * vec1.x + vec0.y * vec1.y;
            float y = vec0.x * vec1.y - vec0.y * vec1.x;
            float angle = -CalcAtan2Deg(y, x);
            return angle;
        }
        // atanの計算、度数
        static public float CalcAtan2Deg(float y, float x)
        {
            return Mathf.Atan2(y, x) * Mathf.Rad2Deg;
        }
        //! ある地点から半直線で円に引っ越したベクトルと交点pos_out=falseで内側の点pos_out=trueで外側の点
        static public Vector3 CalcLineCircleCrossPoint(Vector3 pos, Vector3 vec, float radius, bool pos_out)
        {
            // Solves |pos + vec·t|² = r² in XZ as a t² + b t + c = 0; for pos at the origin, vec
            // (1,0,0) and radius 2, d is 4, so false gives t = 2 (x = 2) and true gives t = -2. y
            // is taken from pos, and with no intersection Sqrt returns NaN.
            float a = vec.x * vec.x + vec.z * vec.z;
            float b = 2.0f * (vec.x * pos.x + vec.z * pos.z);
            float c = pos.x * pos.x + pos.z * pos.z - radius * radius;
            float d = Mathf.Sqrt(b * b - 4.0f * a * c);
            if (true == pos_out) {
                d = -d;
            }
            float x = (-b + d) / (2 * a);
            return new Vector3(pos.x + vec.x * x, pos.y, pos.z + vec.z * x);
        }
    }
}
