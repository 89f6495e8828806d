/*
 * Contract giving access to a block's Transform and its BlockPhysics component.
 */
using UnityEngine;

public interface IBlock {

	Transform Transform { get; }

	BlockPhysics Physics { get; }

}
