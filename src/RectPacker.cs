/*
 * Packs rectangles into one area that grows as needed, then rewrites each rectangle in place as a
 * normalized position and size inside that area. Fit pads each rectangle by one pixel, sorts them
 * longest side first and places them one at a time. Node.Find searches a binary tree of free and
 * used regions, Split takes the top-left corner of a free region, and Grow enlarges the root
 * rightward or downward when no region fits. The root's final size minus the padding is the output
 * width and height, and every result is divided by it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 
internal class RectPacker {
   
	/// <summary>
	/// One padded input rectangle; index is its slot in the caller's array, so results land there
	/// after sorting, and fit is the node it was placed in, or null.
	/// </summary>
	private class Block {
   		public int index;
   		public int w;
   		public int h;
   		public RectPacker.Node fit;
 
   		public Block (int index, int w, int h) {
       		this.index = index;
       		this.w = w;
       		this.h = h;
       		this.fit = null;
   		}
	}
 
	/// <summary>
	/// An unused node is a free region at x,y of size w by h; a used node has handed its remaining
	/// space to the down and right children that Find searches.
	/// </summary>
	private class Node {
	    public bool used;
	    public int x;
	    public int y;
	    public int w;
	    public int h;
	    public Node down;
	    public Node right;
 
	    public Node(bool used, int x, int y, int w, int h, Node down, Node right) {
	        this.used = used;
	        this.x=x;
	        this.y=y;
	        this.w=w;
	        this.h=h;
	        this.down=down;
	        this.right=right;
	    }
	 
	    /// <summary>
	    /// Depth-first search, right child before down, for the first free region at least w by h;
	    /// a free region that is too small yields null.
	    /// </summary>
	    public static Node Find(Node root, int w, int h) {
	        if (root.used) {
	            Node node = Find(root.right, w, h);
	            return node != null? node : Find(root.down, w, h);
	        } else if ((w <= root.w) && (h <= root.h)) {
	            return root;
	        } else {
	            return null;
	        }
	    }
	 
	    /// <summary>
	    /// Example: a free 10x10 node at 0,0 taking a 4x3 block leaves down (0,3, 10x7) spanning
	    /// the full width and right (4,0, 6x3) only as tall as the block.
	    /// </summary>
	    public Node Split(int w, int h) {
	        this.used = true;
	        this.down = new Node(false, x, y + h, this.w, this.h - h, null, null);
	        this.right = new Node(false, x + w, y, this.w - w, h, null, null);
	        return this;
	    }
	 
	    /// <summary>
	    /// Makes the old root the down child of a root widened by w, adds a free column of the old
	    /// height as the right child, then places the block there.
	    /// </summary>
	    private static Node GrowRight(ref Node root, int w, int h) {
	        root = new Node(true, 0, 0, root.w + w, root.h, root, new Node(false, root.w, 0, w, root.h, null, null));
	        Node node = Find(root, w, h);
	        if (node != null) {
	            node = node.Split(w, h);
	        }
	        return node;
	    }
	 
	    /// <summary>
	    /// Mirror of GrowRight: the new free row is the down child and the old root becomes the
	    /// right child.
	    /// </summary>
	    private static Node GrowDown(ref Node root, int w, int h) {
	        root = new Node(true, 0, 0, root.w, root.h + h, new Node(false, 0, root.h, root.w, h, null, null), root);
	        Node node = Find(root, w, h);
	        if (node != null) {
	            node = node.Split(w, h);
	        }
	        return node;
	    }
	 
	    /// <summary>
	    /// Growing down is preferred while the width is at least the new height, growing right
	    /// while the height is at least the new width, otherwise any legal direction. Example: a
	    /// full 4x4 root and a 4x4 block set neither preference, so it grows down to 4x8.
	    /// </summary>
	    public static Node Grow(ref Node root, int w, int h) {
	        bool canGrowRight = h <= root.h;
	        bool canGrowDown = w <= root.w;
	        bool shouldGrowRight = canGrowRight && !(root.h < (root.w + w)); // attempt to keep square-ish by growing right when height is much greater than width
	        bool shouldGrowDown = canGrowDown && !(root.w < (root.h + h)); // attempt to keep square-ish by growing down  when width  is much greater than height
	        if (shouldGrowDown) {
	            return GrowDown(ref root, w, h);
	        } else if (shouldGrowRight) {
	            return GrowRight(ref root, w, h);
	        } else if (canGrowDown) {
	            return GrowDown(ref root, w, h);
	        } else if (canGrowRight) {
	            return GrowRight(ref root, w, h);
	        } else {
	            return null; // need to ensure sensible root starting size to avoid this happening
	        }
	    }
	}
	 
	/// <summary>
	/// Sorts longest side first: a 10x4 block comes before a 6x8, since Compare returns 8 - 10 =
	/// -2.
	/// </summary>
	private static int Compare(Block a, Block b) {
	    return Math.Max(b.w, b.h) - Math.Max(a.w, a.h);
	}
	 
	public static void Fit(Rect[] rects, out int width, out int height) {

	    int numRects = rects.Length;

		if(numRects == 0)
		{
			width = 0;
			height = 0;
			return;
		}

	    List<Block> blocks = new List<Block>();
	    for (int i = 0; i < numRects; i++) {
			Rect r = rects[i];
	        blocks.Add(new Block(i, (int)r.width + 1, (int)r.height + 1)); // Add 1 to provide a gap between the textures
	    }
	    blocks.Sort(Compare);
	 
	    Block block = blocks[0];
	    // The root starts at the first block's size, and no later block's longest side exceeds
	    // that block's, so Grow always has at least one legal direction.
	    Node root = new Node(false, 0, 0, block.w, block.h, null, null);
	 
	    for (int n = 0; n < numRects; n++) {
	        block = blocks[n];
	        Node node = Node.Find(root, block.w, block.h);
	 
	        if (node != null) {
	            block.fit = node.Split(block.w, block.h);
	        } else {
	            block.fit = Node.Grow(ref root, block.w, block.h);
	        }
	    }
	    // Example: two 3x3 rects become 4x4 blocks; the second makes the root grow down to 4x8,
	    // giving width 3 and height 7.
	    width = root.w - 1;  // remove the extra padding we added
	    height = root.h - 1; // remove the extra padding we added
	 
	 	float invWidth = 1f / width;
		float invHeight = 1f / height;

	    for (int i = 0; i < numRects; i++) {
	        Block b = blocks[i];
	        float w = b.w - 1; // remove the extra padding we added
	        float h = b.h - 1; // remove the extra padding we added
	        if (b.fit != null) {
				float x = b.fit.x;
				float y = b.fit.y;
	            // Continuing the example, the second rect becomes (0, 4/7, 1, 3/7).
	            rects[b.index] = new Rect(x * invWidth, y * invHeight, w * invWidth, h * invHeight);
	        } else {
	            Debug.LogError("RectPacker.Fit: block " + b.index + " (" + w + "x" + h + ") could not be placed"); // shouldn't be any of these because we grow the mesh as needed
	        }
	    }
	}
};
