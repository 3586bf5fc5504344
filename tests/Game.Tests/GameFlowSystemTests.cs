/*
 * The context flow through the game's own Context and ContextComponent classes: loading and
 * entering in dependency order, leaving and unloading, transitions with history, refresh and end,
 * focus between groups by priority, queued requests, master task handles and refused late tasks.
 * The contexts, components and groups here are small test doubles that log each action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFlowSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts with its own empty
    /// ContextSystem and log.
    /// </summary>
    public class GameFlowSystemTests
    {
        /// <summary>Logs "name:Action" for each action task; can hold its Enter open.</summary>
        sealed class Part : ContextComponent
        {
            readonly string _name;
            readonly List<string> _log;
            /// <summary>
            /// This is read only when Enter runs, so setting it afterwards has no effect on an
            /// Enter that has already started.
            /// </summary>
            public bool HoldEnter;
            /// <summary>
            /// This is set only by an Enter that ran while HoldEnter was true; the test ends that
            /// Enter by terminating this handle.
            /// </summary>
            public MasterTaskHandle HeldEnter;
            public int RunCount;
            public float LastFrameDuration;

            /// <summary>
            /// The base takes the task counts for each action and the scope that decides when Run
            /// is called; parts default to eRunNever, and only the last test passes eRunWhenActive.
            /// </summary>
            public Part(string name, List<string> log, ActionTaskCount counts, ContextRunScope scope = ContextRunScope.eRunNever)
                : base(counts, scope)
            {
                _name = name;
                _log = log;
            }

            public override string Name => _name;

            /// <summary>
            /// Each logged action returns the domain's done handle, so it completes at once and the
            /// log order is the order in which the system starts actions.
            /// </summary>
            TaskHandle Note(string action)
            {
                _log.Add(_name + ":" + action);
                return Domain.DoneTaskHandle;
            }

            protected override TaskHandle Load(uint id) => Note("Load");
            protected override TaskHandle Unload(uint id) => Note("Unload");
            protected override TaskHandle Leave(uint id) => Note("Leave");
            protected override TaskHandle Unfocus(uint id) => Note("Unfocus");
            protected override TaskHandle Focus(uint id) => Note("Focus");

            protected override TaskHandle Enter(uint id)
            {
                Note("Enter");
                // The assignment both stores the new handle and returns it; the part stays in the
                // entering state until the test terminates that handle.
                return HoldEnter ? (HeldEnter = new MasterTaskHandle(Domain)) : Domain.DoneTaskHandle;
            }

            protected override void Run(float aDeltaTime)
            {
                RunCount++;
                LastFrameDuration = aDeltaTime;
            }
        }

        sealed class Screen : Context
        {
            public readonly List<Part> Parts = new List<Part>();
            public Screen(Domain domain) : base(domain) {}
            /// <summary>
            /// The part goes both to the context and to Parts, so tests can reach it by index, and
            /// returning it lets a factory keep a reference to it.
            /// </summary>
            public Part With(Part part) { Add(part); Parts.Add(part); return part; }
        }

        sealed class Group : ContextGroup
        {
            readonly Func<uint, Domain, Context> _build;

            /// <summary>
            /// Each uid is registered with the group, and the factory builds that uid's context
            /// when the base calls CreateContext.
            /// </summary>
            public Group(Domain domain, Func<uint, Domain, Context> build, params uint[] uids) : base(domain)
            {
                _build = build;
                foreach (uint uid in uids)
                    RegisterContextUid(uid);
            }

            protected override Context CreateContext(uint aContextUid) => _build(aContextUid, Domain);
        }

        readonly ContextSystem _system = new ContextSystem();
        readonly List<string> _log = new List<string>();

        /// <summary>
        /// The property is expression-bodied, so each use builds a new count with all six values
        /// set to one.
        /// </summary>
        static ContextComponent.ActionTaskCount AllOnce => new ContextComponent.ActionTaskCount(1, 1, 1, 1, 1, 1);

        /// <summary>A group whose context uid N holds one Part named prefix+N with one task per action.</summary>
        Group NewGroup(uint groupUid, string prefix, params uint[] uids)
        {
            // The factory receives the uid, so NewGroup(1, "m", 1, 2) gives contexts 1 and 2
            // holding parts m1 and m2, which log lines such as "m1:Load".
            var group = new Group(_system.Domain, (uid, domain) =>
            {
                var screen = new Screen(domain);
                screen.With(new Part(prefix + uid, _log, AllOnce));
                return screen;
            }, uids);
            _system.Add(groupUid, group);
            return group;
        }

        /// <summary>
        /// This relies on NewGroup adding exactly one Part to each Screen.
        /// </summary>
        static Part PartOf(ContextGroup group, uint uid) => ((Screen)group.GetContext(uid)).Parts[0];

        /// <summary>
        /// The default is two updates of 1/30 s each; the tests assert completed transitions after
        /// that many frames.
        /// </summary>
        void Frames(int count = 2)
        {
            for (int i = 0; i < count; i++)
                _system.Update(1f / 30f);
        }

        /// <summary>
        /// Matching is by prefix, so "main" picks up both the main1 and the main2 lines.
        /// </summary>
        string[] LogOf(string prefix) => _log.Where(line => line.StartsWith(prefix)).ToArray();

        [Fact]
        public void EntryContextLoadsFirstThenEntersItsComponentsInDependencyOrder()
        {
            Part loader = null, menu = null, extra = null;
            var group = new Group(_system.Domain, (uid, domain) =>
            {
                var screen = new Screen(domain);
                menu = screen.With(new Part("menu", _log, new ContextComponent.ActionTaskCount(aQueue: 1)));
                extra = screen.With(new Part("extra", _log, new ContextComponent.ActionTaskCount(aQueue: 1)));
                // The parts are added as menu, extra, loader, yet the log expected below is
                // loader, menu, extra: the two eEnter dependencies set the enter order, not the
                // order of adding.
                loader = screen.With(new Part("loader", _log, new ContextComponent.ActionTaskCount(1, 0, 1, 0, 0, 0)));
                screen.CreateDependency(ContextAction.eEnter, loader, menu);
                screen.CreateDependency(ContextAction.eEnter, menu, extra);
                return screen;
            }, 12);
            _system.Add(1, group);
            _system.SetEntryPoint(1, 12);

            TaskHandle session = _system.Start();
            // Start does no component work by itself; the actions run during Update.
            Assert.Empty(_log);
            Frames();

            Assert.Equal(new[] { "loader:Load", "loader:Enter", "menu:Enter", "extra:Enter" }, _log);
            Context context = group.GetContext(12);
            Assert.Equal(LoadStatus.eLoaded, context.LoadStatus);
            Assert.Equal(EnterStatus.eEntered, context.EnterStatus);
            Assert.True(context.IsActive);
            Assert.Equal(EnterStatus.eEntered, extra.EnterStatus);
            Assert.Equal(12u, group.CurrentContextUid);
            // The session handle stays open while the entry context is active.
            Assert.False(session.IsDone);
        }

        [Fact]
        public void TransitionLeavesAndUnloadsTheCurrentContextBeforeEnteringTheNext()
        {
            var group = NewGroup(1, "m", 1, 2);
            // The transition id 7 is kept on the context while it is current and is 0 again once
            // the context has been left.
            group.RequestTransition(1, 7, true);
            Frames();
            Assert.Equal(7u, group.GetContext(1).TransitionId);
            _log.Clear();

            group.RequestTransition(2, 0, true);
            Frames();

            // The current context is fully left and unloaded before the next one loads.
            Assert.Equal(new[] { "m1:Leave", "m1:Unload", "m2:Load", "m2:Enter" }, _log);
            Context first = group.GetContext(1);
            // After unloading, the context reports eNotLoaded while its part keeps eUnloaded and
            // eLeft.
            Assert.Equal(LoadStatus.eNotLoaded, first.LoadStatus);
            Assert.Equal(EnterStatus.eNotEntered, first.EnterStatus);
            Assert.Equal(0u, first.TransitionId);
            Assert.Equal(LoadStatus.eUnloaded, PartOf(group, 1).LoadStatus);
            Assert.Equal(EnterStatus.eLeft, PartOf(group, 1).EnterStatus);
            Assert.Equal(1u, group.PreviousContextUid);
            Assert.Equal(2u, group.NextContextUid);
            Assert.Equal(2u, group.CurrentContextUid);
        }

        [Fact]
        public void BackGoesThroughHistoryRefreshReentersAndEndEmptiesTheGroup()
        {
            var group = NewGroup(1, "m", 1, 2, 3);
            // All three requests are queued before any frame runs; they then complete in order,
            // leaving 1 and 2 in the history and 3 current.
            group.RequestTransition(1, 0, true);
            group.RequestTransition(2, 0, true);
            group.RequestTransition(3, 0, true);
            Frames();
            _log.Clear();

            group.RequestBackTransition(0, 0);
            Frames();
            Assert.Equal(new[] { "m3:Leave", "m3:Unload", "m2:Load", "m2:Enter" }, _log);
            group.RequestBackTransition(0, 0);
            Frames();
            Assert.Equal(1u, group.CurrentContextUid);
            _log.Clear();

            group.RequestBackTransition(0, 0); // history is empty now
            Frames();
            Assert.Empty(_log);
            Assert.Equal(1u, group.CurrentContextUid);

            // A refresh leaves and re-enters without unloading, so the context stays loaded.
            group.RequestRefreshTransition(0);
            Frames();
            Assert.Equal(new[] { "m1:Leave", "m1:Enter" }, _log);
            Assert.Equal(LoadStatus.eLoaded, group.GetContext(1).LoadStatus);
            _log.Clear();

            // Ending leaves and unloads the current context and sets both the current and the next
            // uid to 0.
            group.RequestContextEnd();
            Frames();
            Assert.Equal(new[] { "m1:Leave", "m1:Unload" }, _log);
            Assert.Equal(0u, group.CurrentContextUid);
            Assert.Equal(0u, group.NextContextUid);
            Assert.Equal(LoadStatus.eNotLoaded, group.GetContext(1).LoadStatus);
        }

        [Fact]
        public void HigherGroupsUnfocusLowerOnesWhileTheyHoldAContextAndHoldBackTheirTransitions()
        {
            var main = NewGroup(1, "main", 1, 2);
            var store = NewGroup(2, "store", 1);
            var popup = NewGroup(3, "popup", 1);
            // Each call puts the calling group above the argument, which gives popup over store
            // over main.
            popup.AddFocusPriority(main);
            popup.AddFocusPriority(store);
            store.AddFocusPriority(main);
            main.RequestTransition(1, 0, true);
            Frames();
            _log.Clear();

            popup.RequestTransition(1, 0, true);
            Frames();
            // Main's context is unfocused once, when the popup enters above it.
            Assert.Equal(new[] { "main1:Unfocus" }, LogOf("main"));
            Assert.Equal(FocusStatus.eUnfocused, main.GetContext(1).FocusStatus);
            Assert.Equal(FocusStatus.eFocused, popup.GetContext(1).FocusStatus);

            // A context entered below the popup is unfocused as soon as it has entered; main is not
            // unfocused a second time.
            store.RequestTransition(1, 0, true);
            Frames();
            Assert.Equal(new[] { "store1:Load", "store1:Enter", "store1:Unfocus" }, LogOf("store"));
            Assert.Equal(new[] { "main1:Unfocus" }, LogOf("main"));

            // Main's transition waits while main is unfocused.
            main.RequestTransition(2, 0, true);
            Frames();
            Assert.Equal(1u, main.CurrentContextUid);
            Assert.Single(LogOf("main"));

            // With the popup gone, store is the top group and is refocused, while main stays under
            // store and unfocused.
            popup.RequestContextEnd();
            Frames();
            Assert.Equal(FocusStatus.eFocused, store.GetContext(1).FocusStatus);
            Assert.Equal(FocusStatus.eUnfocused, main.GetContext(1).FocusStatus);
            Assert.Single(LogOf("main"));

            store.RequestContextEnd();
            Frames();
            // Once store ends, main is refocused first, and only then does its held transition to
            // context 2 run.
            Assert.Equal(new[] { "main1:Unfocus", "main1:Focus", "main1:Leave", "main1:Unload", "main2:Load", "main2:Enter" }, LogOf("main"));
            Assert.Equal(2u, main.CurrentContextUid);
            Assert.Equal(FocusStatus.eFocused, main.GetContext(2).FocusStatus);
        }

        [Fact]
        public void MasterTaskHandleKeepsEnterOpenAndLaterRequestsWaitTheirTurn()
        {
            var group = NewGroup(1, "m", 1, 2, 3);
            Part slow = PartOf(group, 1);
            slow.HoldEnter = true;
            group.RequestTransition(1, 0, true);
            group.RequestTransition(2, 0, true);
            group.RequestTransition(3, 0, true);
            // Five frames pass while m1's Enter is held, and the queued transitions to 2 and 3
            // don't start.
            Frames(5);

            Assert.Equal(new[] { "m1:Load", "m1:Enter" }, _log);
            Assert.Equal(EnterStatus.eEntering, group.GetContext(1).EnterStatus);
            Assert.Equal(EnterStatus.eEntering, slow.EnterStatus);

            // Terminating the handle completes m1's Enter; the queued requests then run in order,
            // so m2 is fully entered and left before m3 loads.
            slow.HeldEnter.TerminateTask(true);
            Frames();

            Assert.Equal(new[] { "m1:Load", "m1:Enter", "m1:Leave", "m1:Unload", "m2:Load", "m2:Enter",
                                 "m2:Leave", "m2:Unload", "m3:Load", "m3:Enter" }, _log);
            Assert.Equal(3u, group.CurrentContextUid);
            // A handle can be terminated only once, so the second call throws.
            Assert.Throws<InvalidOperationException>(() => slow.HeldEnter.TerminateTask(true));
        }

        [Fact]
        public void ComponentsAndDependenciesAddedAfterLoadAreRefused()
        {
            var group = NewGroup(1, "m", 1);
            var screen = (Screen)group.GetContext(1);
            Part early = screen.With(new Part("early", _log, new ContextComponent.ActionTaskCount(aQueue: 1)));
            group.RequestTransition(1, 0, true);
            Frames();
            Assert.Contains("early:Enter", _log);

            // Once loaded, the context refuses a new component with InvalidOperationException and
            // a new dependency with InvalidCastException; the late part never logs anything.
            Assert.Throws<InvalidOperationException>(() => screen.Add(new Part("late", _log, AllOnce)));
            Assert.Throws<InvalidCastException>(() => screen.CreateDependency(ContextAction.eEnter, screen.Parts[0], early));
            Assert.DoesNotContain(_log, line => line.StartsWith("late"));
        }

        [Fact]
        public void UpdateRunsActiveComponentsWithTheFrameDurationUntilTheyLeave()
        {
            Part part = null;
            var group = new Group(_system.Domain, (uid, domain) =>
            {
                var screen = new Screen(domain);
                // eRunWhenActive makes the system call Run on each Update while the part is
                // active.
                part = screen.With(new Part("run", _log, new ContextComponent.ActionTaskCount(aStack: 1, aQueue: 1), ContextRunScope.eRunWhenActive));
                return screen;
            }, 1);
            _system.Add(1, group);
            _system.SetEntryPoint(1, 1);
            _system.Start();

            _system.Update(0.25f);
            _system.Update(0.5f);
            // Each Update passes its own delta, so two updates give two runs, with 0.5 as the last
            // duration.
            Assert.Equal(2, part.RunCount);
            Assert.Equal(0.5f, part.LastFrameDuration);

            group.RequestContextEnd();
            _system.Update(0.1f);
            // The run count is taken after one update following the end request; the three frames
            // after it add no runs, because the part has left.
            int runs = part.RunCount;
            Frames(3);
            Assert.Equal(runs, part.RunCount);
            Assert.Equal(EnterStatus.eLeft, part.EnterStatus);
        }
    }
}
