/*
 * Concrete BaseRecyclable with no members of its own, usable where no extra recycling behavior is
 * needed.
 */
using UnityEngine;

public class GenericRecycledObject : BaseRecyclable
{
}
