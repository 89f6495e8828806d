/*
 * Like IBlock, but it also exposes the block's linked PlaceholderController.
 */
using UnityEngine;

public interface IBlockSingle {
	
	Transform Transform { get; }

	BlockPhysics Physics { get; }

	PlaceholderController Placeholder { get; }

}
