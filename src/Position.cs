/*
 * Integer grid coordinate compared by value: Equals, == and != match all three axes, and + and -
 * return new instances built axis by axis. The two-argument constructor sets z to 0.
 */
using System;
using UnityEngine;

[Serializable]
public class Position
{
    public int x;
    public int y;
    public int z;

    public Position(int x, int y)
    {
        this.x = x;
        this.y = y;
        this.z = 0;
    }

    public Position(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    /// <summary>
    /// The exact-type check means a subclass instance never equals a plain Position.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        // If parameter is null return false.
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }

        // Return true if the fields match
        Position objPos = (Position)obj;
        if (x == objPos.x && y == objPos.y && z == objPos.z)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Equal positions share a hash; so do different ones with the same sum, such as {1,2,0} and
    /// {3,0,0}.
    /// </summary>
    public override int GetHashCode()
    {
        return (x + y + z).GetHashCode();
    }

    /// <summary>
    /// The reference check covers both-null and same-instance; after a null left side returns
    /// false, Equals handles a null right side.
    /// </summary>
    public static bool operator ==(Position position1, Position position2)
    {
        // If both are null, or both are same instance, return true.
        if (object.ReferenceEquals(position1, position2))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if ((object)position1 == null)
        {
            return false;
        }

        return position1.Equals(position2);
    }

    public static bool operator !=(Position position1, Position position2)
    {
        return !(position1 == position2);
    }

    public static Position operator +(Position position1, Position position2)
    {
        return Add(position1, position2.x, position2.y, position2.z);
    }

    /// <summary>
    /// Subtracts by adding the negated axes: {5,3,1} - {2,1,1} gives {3,2,0}.
    /// </summary>
    public static Position operator -(Position position1, Position position2)
    {
        return Add(position1, -position2.x, -position2.y, -position2.z);
    }

    public static Position Add(Position position, int addValueX, int addValueY, int addValueZ)
    {
        return new Position(position.x + addValueX, position.y + addValueY, position.z + addValueZ);
    }

    /// <summary>
    /// Ignores z, so {1,2,0} and {1,2,5} match.
    /// </summary>
    public static bool CheckIsSameXYCoor(Position position1, Position position2)
    {
        if (position1.x == position2.x && position1.y == position2.y)
        {
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        return "{" + this.x + "," + this.y + "," + this.z + "}";
    }
}
