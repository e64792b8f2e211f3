using System;

/*
* A basic tree implementation.
*
* The tree is based upon siblings.
*/
public class BasicTree<T> where T : BasicTree<T>
{
    ////////////////
    // Public API //
    ////////////////
    public BasicTree()
    {
        // Each node links to its parent, its first and last child and its two siblings, so every
        // insert and remove can run in O(1) without walking the list.
        mParent = null;
        mFirstChild = null;
        mLastChild = null;
        mNextSibling = null;
        mPrevSibling = null;
    }

    /// Insert the node as a child of this parent.
    /// Inserts at the beginning or end of the children
    /// Complexity is O(1), LastChild is kept for this reason.
    public void PushBack(T node)
    {
        // An empty parent has no last child, so the new node becomes both first and last child.
        if (mLastChild != null)
        {
            mLastChild.NextSibling = node;
        }
        else
        {
            mFirstChild = node;
        }
        // The node's own links are overwritten, so it must not still be linked under another
        // parent.
        node.mPrevSibling = mLastChild;
        node.mNextSibling = null;
        node.mParent = (T)this;

        mLastChild = node;
    }

    /// <summary>
    /// Mirror of PushBack: an empty parent gets the node as both first and last child.
    /// </summary>
    public void PushFront(T node)
    {
        if (mFirstChild != null)
        {
            mFirstChild.PrevSibling = node;
        }
        else
        {
            mLastChild = node;
        }
        node.mParent = (T)this;
        node.mPrevSibling = null;
        node.NextSibling = mFirstChild;

        mFirstChild = node;
    }

    /// Removes the node from its parent
    public void RemoveFromParent()
    {
        // A node without a parent is not in any list, so this call does nothing.
        T parent = mParent;
        if (parent == null)
        {
            return;
        }

        T prev = PrevSibling;
        T next = NextSibling;

        // When there is no previous sibling the node was the first child, so the parent's head
        // moves to the next sibling.
        if (prev != null)
        {
            prev.mNextSibling = next;
        }
        else
        {
            parent.mFirstChild = next;
        }

        // When there is no next sibling the node was the last child, so the parent's tail moves
        // back to the previous sibling.
        if (next != null)
        {
            next.mPrevSibling = prev;
        }
        else
        {
            parent.mLastChild = prev;
        }

        // Clearing the links lets the node be pushed or inserted under another parent.
        mParent = null;
        mPrevSibling = null;
        mNextSibling = null;
    }

    /// add new node at the position specified.  Node is added as a child of this parent.
    /// position is zero based index
    /// if position == GetNumberOfChildren(), then the node is added at the end
    public void AddChildInPosition(T node, int position)
    {
        // The walk is O(n). Example: with three children, position 1 inserts before the second
        // child and position 3 falls through to PushBack.
        int index = 0;

        HdDebug.Assert(position >= 0 && position <= GetNumberOfChildren(),
            String.Format("Invalid position {0} not in range 0->{1}.", position, GetNumberOfChildren() + 1));

        // When position equals the child count the loop never matches, so the node is appended
        // after the loop.
        T child = FirstChild;
        while (child != null)
        {
            if (index == position)
            {
                InsertBeforeChild(node, child);
                return;
            }
            child = child.NextSibling;
            index++;
        }
        // positition is end of list
        PushBack(node);
    }

    /// insert child before another child owned by this parent
    /// nodes need to be inserted with correct parent set.
    public void InsertBeforeChild(T node, T child)
    {
        bool isChildPresent = true;

        // The node goes in before child, so child must already be linked under this parent.
        HdDebug.Assert(child.mParent == this, "Child's parent doesn't match");
        HdDebug.Assert(IsChildPresent(child) == isChildPresent, "Child not found");

        // When child was the first child, the new node becomes the head. The last child never
        // changes here, because child stays after the node.
        T prev = child.mPrevSibling;
        if (prev == null)
        {
            mFirstChild = node;
        }
        else
        {
            prev.mNextSibling = node;
        }
        child.mPrevSibling = node;
        node.mPrevSibling = prev;
        node.mNextSibling = child;
        node.mParent = (T)this;
    }

    public bool IsChildPresent(T node)
    {
        T child = FirstChild;
        while (child != null)
        {
            if (child == node)
            {
                return true;
            }
            child = child.NextSibling;
        }

        return false;
    }

    /// <summary>
    /// Counts by walking the sibling chain, so the cost is O(n).
    /// </summary>
    public int GetNumberOfChildren()
    {
        int numChildren = 0;
        T child = FirstChild;
        while (child != null)
        {
            numChildren += 1;
            child = child.NextSibling;
        }

        return numChildren;
    }

    public bool HasChildren()
    {
        return FirstChild != null;
    }

    /////////////////////////
    // Member Var Accessor //
    /////////////////////////
    public T Parent
    {
        get { return mParent; }
    }

    public T FirstChild
    {
        get { return mFirstChild; }
        set { mFirstChild = value; }
    }

    public T LastChild
    {
        get { return mLastChild; }
        set { mLastChild = value; }
    }

    public T NextSibling
    {
        get { return mNextSibling; }
        set { mNextSibling = value; }
    }

    public T PrevSibling
    {
        get { return mPrevSibling; }
        set { mPrevSibling = value; }
    }

    /////////////////////
    // Private Members //
    /////////////////////
    private T mParent;
    private T mFirstChild;
    private T mLastChild;
    private T mNextSibling;
    private T mPrevSibling;
}
