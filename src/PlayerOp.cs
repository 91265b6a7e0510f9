/*
 * Plain data for one move: the moved transform, its MoveDirection, and its start and target
 * positions.
 */
using UnityEngine;

public class PlayerOp {

    public Vector3 OriPos;

    public Vector3 TargetPos;

    public Transform stage;

    public MoveDirection direction;

    public PlayerOp(Transform stage, MoveDirection direction,Vector3 OriPos,Vector3 TargetPos) {
        this.stage = stage;
        this.direction = direction;

        this.OriPos = OriPos;
        this.TargetPos = TargetPos;
    }

}
