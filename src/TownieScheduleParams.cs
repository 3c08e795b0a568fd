/*
 * Game-object AI parameters with one added value, UseTime.
 */
using Onyx;

public class TownieScheduleParams : AIGameObjectParams
{
    public float UseTime;
}
