using UnityEngine;

public class STMath : MonoBehaviour
{
    // Function to return the intersection
    // point of the lines passing through
    // (ps1, pe1) and (ps2, pe2)
    public static Vector2 LineIntersectionPoint(Vector2 ps1, Vector2 pe1, Vector2 ps2, Vector2 pe2)
    {
        // Line AB represented as a1x + b1y = c1 
        float a1 = pe1.y - ps1.y;
        float b1 = ps1.x - pe1.x;
        float c1 = a1 * (ps1.x) + b1 * (ps1.y);

        // Line CD represented as a2x + b2y = c2 
        float a2 = pe2.y - ps2.y;
        float b2 = ps2.x - pe2.x;
        float c2 = a2 * (ps2.x) + b2 * (ps2.y);

        float determinant = a1 * b2 - a2 * b1;

        // Exact float comparison, so lines that are only nearly parallel still return a very
        // large, finite point.
        if (determinant == 0)
        {
            // The lines are parallel, so return the zero vector
            return new Vector2();
        }
        else
        {
            // Cramer's rule. For the lines y = x and x + y = 2: a1=1, b1=-1, c1=0, a2=1, b2=1,
            // c2=2, det=2, which gives (1, 1).
            float x = (b2 * c1 - b1 * c2) / determinant;
            float y = (a1 * c2 - a2 * c1) / determinant;
            return new Vector2(x, y);
        }
    }	
}
