/*
 * Tests the generic StateMachine, the BasicTree child list and the GameAction lifecycle with small
 * subclasses defined beside the tests. Step labels states and prints as States.<label>, and the
 * machine's planStr and historyStr show these labels. Node carries an id so Children can list a
 * parent's children by walking FirstChild and NextSibling.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StructureTests : EngineTest
{
    class Step : State
    {
        public readonly string label;
        public Step(string label) { this.label = label; }
        public override string ToString() { return "States." + label; }
    }

    [Fact]
    public void StateMachineChangesPlansInterruptsAndFinishesStates()
    {
        var entered = new List<string>();
        var idle = new Step("Idle");
        var walk = new Step("Walk");
        var run = new Step("Run");
        var hit = new Step("Hit");
        // The machine starts in walk, the last argument, and idle is where it ends once the plan
        // runs out; only the enter callback is given.
        var machine = new StateMachine<Step>(idle, s => entered.Add(s.label), null, null, null, walk);

        Assert.Same(walk, machine.current);
        machine.Plan(run);
        Assert.Equal("Walk, Run", machine.planStr);
        Player.Run(3);
        machine.Update();
        machine.Update();
        // Only Update advances a state's time: two calls add two frame times, and the three frames
        // run before them do not count.
        Assert.Equal(2 * Player.FrameTime, walk.time, 4);

        // Interrupt makes hit current and flags walk as interrupted; Done returns to walk, records
        // hit as previous, and enters walk again.
        machine.Interrupt(hit);
        Assert.Same(hit, machine.current);
        Assert.True(walk.interrupted);
        machine.Done();
        Assert.Same(walk, machine.current);
        Assert.Same(hit, machine.previous);

        // Change with an index replaces the plan from that index on and keeps the current state.
        // Change without one replaces the whole plan, so run becomes current and walk and hit stay
        // in the history.
        machine.Change(1, idle);
        Assert.Equal("Walk, Idle", machine.planStr);
        machine.Change(run);
        Assert.Equal("Run", machine.planStr);
        Assert.Equal("Walk, Hit", machine.historyStr);
        machine.Done();
        Assert.Same(idle, machine.current);
        Assert.Equal(new[] { "Walk", "Hit", "Walk", "Run", "Idle" }, entered);

        // SetDuration sets timeLeft, and a state with no duration reports progress 1.
        run.SetDuration(2f);
        Assert.Equal(2f, run.timeLeft);
        Assert.Equal(1f, new Step("Zero").progress);
        Assert.Equal("Step", State.GetStateName(typeof(Step)));
    }

    class Node : BasicTree<Node> { public string id; public Node(string id) { this.id = id; } }

    static string Children(Node parent)
    {
        var ids = new List<string>();
        for (Node c = parent.FirstChild; c != null; c = c.NextSibling) ids.Add(c.id);
        return string.Join(",", ids);
    }

    [Fact]
    public void BasicTreeAddsInsertsRemovesAndQueriesChildren()
    {
        var root = new Node("root");
        var a = new Node("a");
        var b = new Node("b");
        var c = new Node("c");
        var d = new Node("d");
        root.PushBack(b);
        root.PushFront(a);
        // Position 2 in a two-child list appends d; inserting c at 2 then places it before d.
        root.AddChildInPosition(d, 2);
        root.AddChildInPosition(c, 2);
        Assert.Equal("a,b,c,d", Children(root));
        Assert.Same(d, root.LastChild);
        Assert.Same(root, c.Parent);

        b.RemoveFromParent();
        a.RemoveFromParent();
        d.RemoveFromParent();
        Assert.Equal("c", Children(root));
        Assert.Same(c, root.FirstChild);
        Assert.Same(c, root.LastChild);
        Assert.False(root.IsChildPresent(a));
        Assert.Equal(1, root.GetNumberOfChildren());
        Assert.False(c.HasChildren());
        Assert.Null(a.Parent);
    }

    [Fact]
    public void BasicTreeReportsABadInsertPosition()
    {
        var root = new Node("root");
        // Position 5 in an empty list is out of range, and the call logs an error rather than
        // throwing.
        root.AddChildInPosition(new Node("x"), 5);
        Assert.Contains("Invalid position 5", Log);
    }

    /// <summary>
    /// Finish is protected, so Complete exposes it; Release counts its calls.
    /// </summary>
    class Countdown : GameAction
    {
        public int released;
        public void Complete() { Finish(); }
        protected override void Release() { released++; }
    }

    [Fact]
    public void GameActionStartsOnceAndFinishesOrTerminates()
    {
        var finished = new List<GameAction>();
        var action = new Countdown();
        action.OnFinish += finished.Add;
        Assert.Equal(ActionState.Created, action.actionState);
        // Pause and Resume leave a started action in Started. Complete finishes it and fires
        // OnFinish once, and a second Start throws.
        action.Start();
        action.Pause();
        action.Resume();
        Assert.Equal(ActionState.Started, action.actionState);
        action.Complete();
        Assert.Equal(ActionState.Finished, action.actionState);
        Assert.Equal(new GameAction[] { action }, finished);
        Assert.Throws<System.Exception>(() => action.Start());

        var terminated = new Countdown();
        bool told = false;
        terminated.OnTerminate += a => told = a.actionState == ActionState.Terminated;
        // Terminate sets the Terminated state before OnTerminate runs, and it calls Release once.
        terminated.Start();
        terminated.Terminate();
        Assert.True(told);
        Assert.Equal(1, terminated.released);
    }
}
