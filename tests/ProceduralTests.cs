/*
 * Tests for the procedural field-planning library, a two-bone leg IK limb with its smoothing
 * muscles, and two legs-animator modules, plus a check of the bundled example program's printed
 * report. The Field helper registers a planner with its cells into a modification's fields matrix.
 * The nodes under test then address that planner by its insertion index through planner ports. Leg
 * builds a bone chain whose pelvis the caller must destroy. Frame advances the engine clock and
 * runs each module's capture hook before its late-update hook. Tests that depend on randomness
 * seed UnityEngine.Random first so the same shapes come out on every run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BELRORASpace.FProceduralAnimation;
using BELRORASpace.FTools;
using BELRORASpace.Generating;
using BELRORASpace.Generating.Checker;
using BELRORASpace.Generating.Planner;
using BELRORASpace.Generating.Planning;
using BELRORASpace.Generating.Planning.GeneratingLogics;
using BELRORASpace.Generating.Planning.ModNodes.Transforming;
using BELRORASpace.Generating.Planning.PlannerNodes;
using BELRORASpace.Generating.Planning.PlannerNodes.Field;
using BELRORASpace.Generating.Planning.PlannerNodes.Field.Special;
using BELRORASpace.Generating.Planning.PlannerNodes.Field.Transforming;
using BELRORASpace.Generating.Planning.PlannerNodes.Utilities;
using BELRORASpace.Graph;
using UnityEngine;
using Xunit;

public class ProceduralTests
{
    /// <summary>
    /// Counts each call to OnCustomReadNode, so a test can check that reading starts on the
    /// instruction's center node exactly once.
    /// </summary>
    class ReadProbe : PlannerRuleBase
    {
        public int reads;

        public override void OnCustomReadNode() => reads++;
    }

    /// <summary>
    /// Collects each fade value handed to OnFadeAction instead of acting on it; the test reads the
    /// resulting weight from the base class fields.
    /// </summary>
    class FadeProbe : LAM_FadeOnAnimatorStatusBase
    {
        public List<float> fades = new List<float>();

        public override void OnFadeAction(LegsAnimator.LegsAnimatorCustomModuleHelper helper, float fadeValue) => fades.Add(fadeValue);
    }

    /// <summary>
    /// Creates a planner at the given local position and adds each cell to its checker. It then
    /// appends the planner to the fields matrix, so the first call is index 0, the second index 1,
    /// and so on, matching the port values the tests use.
    /// </summary>
    static FieldPlanner Field(FieldModification mod, Vector3 position, params Vector3Int[] cells)
    {
        var field = new FieldPlanner();
        field.d.localPos.value = position;
        foreach (Vector3Int cell in cells)
        {
            field.d.Checker.AddAt(cell.x, cell.y, cell.z);
        }
        mod.FieldsMatrix.Fields.Add(field);
        return field;
    }

    /// <summary>
    /// Builds a pelvis at height 2 with a hip, knee and ankle chain hanging straight down at x 0.2,
    /// each bone one unit long, so the ankle can reach at most 2 units from the hip.
    /// </summary>
    static (SyrotixIK_Limb limb, GameObject pelvis, Transform hip, Transform knee, Transform ankle) Leg(float turn = 0f)
    {
        var pelvis = new GameObject("Pelvis");
        pelvis.transform.position = new Vector3(0f, 2f, 0f);
        Transform hip = new GameObject("Hip").transform, knee = new GameObject("Knee").transform, ankle = new GameObject("Ankle").transform;
        hip.SetParent(pelvis.transform);
        knee.SetParent(hip);
        ankle.SetParent(knee);
        hip.position = new Vector3(0.2f, 2f, 0f);
        knee.position = new Vector3(0.2f, 1f, 0f);
        ankle.position = new Vector3(0.2f, 0f, 0f);
        // The pelvis is rotated only after the world positions are set, so the children swing with
        // it and a turn of 90 puts the whole chain at a yaw of 90.
        pelvis.transform.rotation = Quaternion.Euler(0f, turn, 0f);
        var limb = new SyrotixIK_Limb();
        limb.SetBones(hip, knee, ankle);
        return (limb, pelvis, hip, knee, ankle);
    }

    /// <summary>
    /// Each module's capture update must run before its late update, and every module sees the same
    /// 0.02 s frame.
    /// </summary>
    static void Frame(LegsAnimator.Leg leg, params (LegsAnimatorControlModuleBase module, LegsAnimator.LegsAnimatorCustomModuleHelper helper)[] modules)
    {
        Engine.Frame(0.02f);
        foreach (var (module, helper) in modules)
        {
            module.OnAfterAnimatorCaptureUpdate(helper);
            module.Leg_LateUpdate(helper, leg);
        }
    }

    /// <summary>
    /// The original writer is restored in the finally block, so console output goes back to normal
    /// even when the action throws; the method returns everything the action wrote.
    /// </summary>
    static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// The planner is 10 by 2 by 10 with seed 7, which drives the line length, the noise pattern
    /// and the tunnel cell count checked below.
    /// </summary>
    [Fact]
    public void ShapeGeneratorsGiveTheOriginALineAPerlinGridSameForTheSeedAndTunnelsToAThirdOfThePlan()
    {
        var planner = new FieldPlanner { _FieldDimensions = new Vector3Int(10, 2, 10), CurrentSeed = 7 };

        var origin = new SG_NoShape().GetChecker(planner);
        Assert.Equal(Vector3Int.zero, origin.Center);
        Assert.Empty(origin.GetCoordsWithoutCenter());

        // With default path settings the line covers (10,0,0) and (0,1,0). A radius of 2 widens it
        // to x 12 and z from -2 to 2, while y never exceeds 1.
        var line = new SG_LineGenerate { Radius = 2 }.GetChecker(planner);
        Assert.Contains(new Vector3Int(0, 1, 0), line);
        Assert.Contains(new Vector3Int(10, 0, 0), line);
        Assert.Equal(-2, line.Min(c => c.z));
        Assert.Equal(2, line.Max(c => c.z));
        Assert.Equal(12, line.Max(c => c.x));
        Assert.Equal(1, line.Max(c => c.y));

        var perlin = new SG_PerlinNoiseGenerating { Width = 4, YLevels = 2, Depth = 3 };
        // Different global seeds before each call still give equal cell lists, so the noise
        // follows the planner's CurrentSeed of 7 rather than the global random state. Every cell
        // stays inside the 4 by 2 by 3 box.
        UnityEngine.Random.InitState(1);
        var first = perlin.GetChecker(planner).ToList();
        UnityEngine.Random.InitState(2);
        Assert.Equal(first, perlin.GetChecker(planner).ToList());
        Assert.NotEmpty(first);
        Assert.All(first, c => Assert.True(c.x >= 0 && c.x < 4 && c.y >= 0 && c.y < 2 && c.z >= 0 && c.z < 3));

        UnityEngine.Random.InitState(2);
        var tunnels = new SG_RandomTunnels { BranchThickness = new MinMax(1, 1) }.GetChecker(planner);
        Assert.InRange(tunnels.Count, 60, 120);
    }

    /// <summary>
    /// A line from x 0 to 4 with radius 1 gives 5 path columns times 3 z-rows plus one 3-cell
    /// column past each end (x -1 and x 5), 21 cells in all.
    /// </summary>
    [Fact]
    public void LineRadiusGrowsOnYOnlyWhenAskedAndTheFieldTypeLeavesTheCornersOut()
    {
        var planner = new FieldPlanner();
        var flat = new SG_LineGenerate { PathStart = Vector3.zero, PathEnd = new Vector3(4f, 0f, 0f), Radius = 1 }.GetChecker(planner);
        Assert.Equal(5 * 3 + 2 * 3, flat.Count);

        // YRadius applies the radius on the vertical axis too, so cells span y -1 to 1.
        var tall = new SG_LineGenerate { PathStart = Vector3.zero, PathEnd = new Vector3(4f, 0f, 0f), Radius = 1, YRadius = true }.GetChecker(planner);
        Assert.Equal(-1, tall.Min(c => c.y));
        Assert.Equal(1, tall.Max(c => c.y));

        // The Field radius type keeps the end cap's middle cell (-1,0,0) but drops its corner
        // (-1,0,1).
        var round = new SG_LineGenerate { PathStart = Vector3.zero, PathEnd = new Vector3(4f, 0f, 0f), Radius = 1, Type = CheckerField3D.LineFindHelper.ERadiusType.Field }.GetChecker(planner);
        Assert.DoesNotContain(new Vector3Int(-1, 0, 1), round);
        Assert.Contains(new Vector3Int(-1, 0, 0), round);
    }

    [Fact]
    public void TunnelsDescendALevelAsOftenAsTheyClimbOneAndStepBackBeforeGoingOn()
    {
        int climbs = 0, descents = 0;
        // Sixty seeded runs of a 3-step tunnel. A run counts as a climb if any cell rises above y
        // 0, and as a descent if any cell falls below it.
        for (int seed = 0; seed < 60; seed++)
        {
            UnityEngine.Random.InitState(seed);
            var tunnel = SG_RandomTunnels.GetTunnel(null, null, 3, 1, 1, true, true);
            climbs += tunnel.Max(c => c.y) > 0 ? 1 : 0;
            descents += tunnel.Min(c => c.y) < 0 ? 1 : 0;
        }
        Assert.True(climbs > 5);
        // Descents must land between half and twice the number of climbs, so neither vertical
        // direction dominates.
        Assert.InRange(descents, climbs / 2, climbs * 2);

        // A straight run of 5 starts 5 out, steps 2 back and then 3 on, so it ends 6 out.
        UnityEngine.Random.InitState(1);
        Assert.Equal(6, SG_RandomTunnels.GetTunnel(null, null, 5, 1, 1, true, true).Max(c => Mathf.Abs(c.x) + Mathf.Abs(c.z)));
    }

    [Fact]
    public void PlannerNodesSetTheLocalVariableCenterTheFieldsAndPushOneUntilItMeetsAnother()
    {
        var mod = new FieldModification();
        // Left holds cells at x 0 and 1 from origin 0, and right holds one cell at origin 6; the
        // centering and push results below follow from these positions.
        FieldPlanner left = Field(mod, Vector3.zero, new Vector3Int(0, 0, 0), new Vector3Int(1, 0, 0));
        FieldPlanner right = Field(mod, new Vector3(6f, 0f, 0f), Vector3Int.zero);
        // The port has no value of its own but is connected to a port holding 3, and the variable
        // takes the connected value.
        var setVariable = new PR_SetLocalVariable { GeneratorParent = mod, Input = new PGGUniversalPort { Connection = new PGGUniversalPort { Value = 3 } } };
        var rewire = new PR_Rewire();
        var center = new PR_CenterFieldOrigin { GeneratorParent = mod };
        var push = new PR_PushInDirToAlign { GeneratorParent = mod, ToPush = new PGGPlannerPort { Value = 1 }, CollisionWith = new PGGPlannerPort(), PushDirection = new PGGVector3Port { Value = new Vector3(-1f, 0f, 0f) } };
        var print = new PlanGenerationPrint();

        // PreGeneratePrepare writes the variable and assigns OverrideVariable; Execute runs
        // afterwards.
        setVariable.PreGeneratePrepare();
        setVariable.Execute(print, right.d);
        rewire.Execute(print, right.d);
        center.Execute(print, right.d);

        Assert.Equal(3, mod.GetOrCreateNewLocalVariable("Element Value").Value);
        // Looking the name up again returns the existing variable, so the modification still holds
        // exactly one local variable, the node's own.
        Assert.Same(setVariable.OverrideVariable, mod.LocalVariables.Single());
        // Centering shifts both fields by -3, which moves origins 0 and 6 to -3 and 3.
        Assert.Equal(new Vector3(-3f, 0f, 0f), left.d.localPos.value);
        Assert.Equal(new Vector3(3f, 0f, 0f), right.d.localPos.value);

        // Right is pushed along -x until it touches left, whose cells now occupy x -3 and -2, so
        // right stops at -1. The empty CollisionWith port lets it collide with any other field.
        push.Execute(print, right.d);
        Assert.Equal(new Vector3(-1f, 0f, 0f), right.d.localPos.value);
        Assert.Equal(new Vector3(-3f, 0f, 0f), left.d.localPos.value);
    }

    [Fact]
    public void SetLocalVariableTakesThePortsOwnValueWithoutAConnectionAndSkipsAnEmptyPlanWhenAsked()
    {
        var mod = new FieldModification();
        var node = new PR_SetLocalVariable { GeneratorParent = mod, VName = "Size", Input = new PGGUniversalPort { Value = "big" } };
        node.PreGeneratePrepare();
        Assert.Equal("big", mod.GetOrCreateNewLocalVariable("Size").Value);

        mod.quitProceedingOnEmpty = true;
        node.Input.Value = "small";
        node.OverrideVariable = null;
        node.PreGeneratePrepare();
        Assert.Null(node.OverrideVariable);
        Assert.Equal("big", mod.GetOrCreateNewLocalVariable("Size").Value);
    }

    [Fact]
    public void PushStaysPutWhenNothingLiesAheadAndCollidesOnlyWithTheChosenField()
    {
        // ToPush has no value, so the field passed to Execute is the one moved. CollisionWith 2
        // selects far, so near at x 3 is passed through and pushed stops at 7, one unit before
        // far's cell at 8.
        var mod = new FieldModification();
        FieldPlanner pushed = Field(mod, Vector3.zero, Vector3Int.zero);
        FieldPlanner near = Field(mod, new Vector3(3f, 0f, 0f), Vector3Int.zero);
        FieldPlanner far = Field(mod, new Vector3(8f, 0f, 0f), Vector3Int.zero);
        var push = new PR_PushInDirToAlign { GeneratorParent = mod, ToPush = new PGGPlannerPort(), CollisionWith = new PGGPlannerPort { Value = 2 }, PushDirection = new PGGVector3Port { Value = Vector3.right } };

        push.Execute(new PlanGenerationPrint(), pushed.d);
        Assert.Equal(new Vector3(7f, 0f, 0f), pushed.d.localPos.value);

        // Nothing lies ahead along +z, so a forward push leaves the position at 7.
        push.PushDirection.Value = Vector3.forward;
        push.Execute(new PlanGenerationPrint(), pushed.d);
        Assert.Equal(new Vector3(7f, 0f, 0f), pushed.d.localPos.value);
    }

    [Fact]
    public void CommandDirectionResetsAndAsksTheCenterNodeToReadOrLogsWhenThereIsNone()
    {
        var centerNode = new ReadProbe();
        var instruction = new PlannerInstruction { CenterNode = centerNode };
        // _varDir starts at 2 so that the reset to -1 is visible.
        var node = new MR_GetCommandDirection { AssignedInstruction = instruction, NodeInstructionDrag = true, _varDir = 2 };

        node.OnStartReadingNode();
        Assert.Equal(-1, node._varDir);
        Assert.True(instruction.UnusedBehaviour);
        Assert.Equal(1, centerNode.reads);

        // Without a center node the call writes "No center node!" to the console instead of
        // reading.
        instruction.CenterNode = null;
        Assert.Contains("No center node!", Logged(node.OnStartReadingNode));
    }

    [Fact]
    public void LimbBringsTheEndBoneToATargetInReachAndMusclesMoveTowardTheirTargets()
    {
        var (limb, pelvis, hip, knee, ankle) = Leg();
        // The target lies about 1.52 units from the hip at (0.2,2,0), inside the 2-unit reach. The
        // ankle must land within 0.001 of it while both bones keep a length of 1.
        var target = new Vector3(0.7f, 0.6f, 0.3f);
        limb.targetPosition = target;
        limb.Update();
        Assert.True(Vector3.Distance(ankle.position, target) < 0.001f);
        Assert.Equal(1f, Vector3.Distance(hip.position, knee.position), 3);
        Assert.Equal(1f, Vector3.Distance(knee.position, ankle.position), 3);
        UnityEngine.Object.DestroyImmediate(pelvis);

        var angle = new FMuscle_Angle();
        float heading = 350f;
        var spring = new FMuscle_Float();
        float height = 0f;
        // 200 steps of 0.02 s give the muscles 4 seconds to settle. The angle muscle goes from 350
        // toward 10 through the 20-degree wrap and ends at 370 rather than swinging back 340
        // degrees. The float muscle settles at 2.
        for (int i = 0; i < 200; i++)
        {
            heading = angle.Update(0.02f, heading, 10f, 40f, 10f);
            height = spring.Update(0.02f, height, 2f, 40f, 10f);
        }
        Assert.Equal(370f, heading, 1);
        Assert.Equal(2f, height, 2);
    }

    [Fact]
    public void LimbOutOfReachStretchesStraightAtTheTargetAndHoldsStillWithoutWeight()
    {
        var (limb, pelvis, hip, knee, ankle) = Leg();
        // The target is 5 units from the hip, beyond the 2-unit reach, so the chain straightens
        // toward it and the ankle ends at (2.2,2,0).
        var far = new Vector3(5.2f, 2f, 0f);
        limb.targetPosition = far;
        limb.Update();
        Assert.True(Vector3.Distance(ankle.position, new Vector3(2.2f, 2f, 0f)) < 0.001f);

        Vector3 reached = ankle.position;
        limb.targetPosition = new Vector3(0.2f, 0.5f, 0.5f);
        // With doNotUpdate set, Update leaves the ankle where it was even though the target has
        // changed.
        limb.doNotUpdate = true;
        limb.Update();
        Assert.Equal(reached, ankle.position);
        UnityEngine.Object.DestroyImmediate(pelvis);
    }

    [Fact]
    public void FixedStretchLimitPullsAFarTargetBackWithinTheMaximumStretch()
    {
        var (limb, pelvis, hip, knee, ankle) = Leg();
        // The target is 6 units from the pelvis at (0,2,0). ApplyMaxStretchingPreprocessing(1.5)
        // pulls it back to exactly 1.5 units and sets FeetStretchWeight to 1.
        limb.FeetStretchLimit = 1f;
        limb.targetPosition = new Vector3(6f, 2f, 0f);
        limb.Update();
        limb.ApplyMaxStretchingPreprocessing(1.5f);
        Assert.Equal(1.5f, Vector3.Distance(pelvis.transform.position, limb.targetPosition), 3);
        Assert.Equal(1f, limb.FeetStretchWeight);
        UnityEngine.Object.DestroyImmediate(pelvis);
    }

    [Fact]
    public void HeelOffsetTurnsTheAnkleByItsShareOnTopOfTheAnimatedPoseUnderATurnedParent()
    {
        var (limb, pelvis, hip, knee, ankle) = Leg(90f);
        // Pointing ankleIKBone at the end bone makes the heel offset act on the ankle transform.
        limb.ankleIKBone = limb.EndIKBone;

        // The ankle starts at a yaw of 90 from the turned pelvis, and an offset of 30 at weight
        // 0.5 adds 15, giving 105.
        limb.OffsetHeel(30f, 0.5f);
        Assert.True(Quaternion.Euler(0f, 105f, 0f) == ankle.rotation);
        UnityEngine.Object.DestroyImmediate(pelvis);
    }

    [Fact]
    public void GlueIgnoresOtherClipsAndAutoFadeFollowsTheFirstWeightedStateOrWarnsWithoutStates()
    {
        var go = new GameObject("Legs");
        var legs = go.AddComponent<LegsAnimator>();
        legs.AnimationClipName = "Run";
        legs.Mecanim = go.AddComponent<Animator>();
        legs.Mecanim.runtimeAnimatorController = new RuntimeAnimatorController { name = "Rig", animationClips = new[] { new AnimationClip { name = "Swim" }, new AnimationClip { name = "Fly" } } };
        // The Swim layer has weight 0 and Fly has weight 0.8, so automatic layer selection should
        // skip Swim.
        legs.AnimatorLayers.Add(new LegsAnimator.AnimatorLayer { Weight = 0f, StateHash = "Swim".GetHashCode() });
        legs.AnimatorLayers.Add(new LegsAnimator.AnimatorLayer { Weight = 0.8f, StateHash = "Fly".GetHashCode() });
        var leg = new LegsAnimator.Leg { LegSolverOverwrite_AnimatedFloorValueBelow = 7f };
        var glue = new LAM_AnimationCurvesGlueCondition
        {
            _play_FloorValueBelow = new LegsAnimator.Variable { VariableName = "Floor", Value = 0.25f },
            _play_IgnoreMidConditions = new LegsAnimator.Variable { VariableName = "Clips", Value = new List<int> { "Walk".GetHashCode() } },
            _play_AllowHeightGlueOnLevels = new LegsAnimator.Variable { VariableName = "Levels", Value = 2f }
        };
        var fade = new FadeProbe
        {
            stateHashes = new List<int> { "Swim".GetHashCode(), "Fly".GetHashCode() },
            tagHashes = new List<int> { 0, 0 },
            _fadeSpeedV = new LegsAnimator.Variable { VariableName = "Speed", Value = new List<float> { 50f } },
            _layerV = new LegsAnimator.Variable { VariableName = "Layer", Value = 0f },
            _layerMode = new LegsAnimator.Variable { VariableName = "Mode", Value = (int)LAM_FadeOnAnimatorStatusBase.ELayerSelectMode.Auto }
        };
        var glueHelper = new LegsAnimator.LegsAnimatorCustomModuleHelper { LegAnimator = legs };
        var fadeHelper = new LegsAnimator.LegsAnimatorCustomModuleHelper { LegAnimator = legs };
        glue.OnInit(glueHelper);
        fade.OnInit(fadeHelper);

        // While the clip is Run, which is not in the glue's clip list, the leg keeps its floor
        // override of 7.
        Frame(leg, (glue, glueHelper), (fade, fadeHelper));
        Assert.Equal(7f, leg.LegSolverOverwrite_AnimatedFloorValueBelow);
        Assert.True(glue.initialized);
        // Walk is in the glue's clip list, so from this frame on the glue writes its floor value
        // of 0.25 to every leg it updates, including a fresh one.
        legs.AnimationClipName = "Walk";
        var otherLeg = new LegsAnimator.Leg();
        Frame(leg, (glue, glueHelper));
        Frame(otherLeg, (glue, glueHelper));
        Assert.Equal(0.25f, leg.LegSolverOverwrite_AnimatedFloorValueBelow);
        Assert.Equal(0.25f, otherLeg.LegSolverOverwrite_AnimatedFloorValueBelow);
        // The fade module picked index 1, the first state whose layer weight is above zero, and
        // its enabled multiplier matches that layer's 0.8.
        Assert.Equal(1, fade.lastAutoWeightIndex);
        Assert.Equal(0.8f, fade.enabledMultiplier, 3);

        // With both state hashes zeroed, OnInit has no state to follow and logs a warning.
        fade.stateHashes[0] = fade.stateHashes[1] = 0;
        Assert.Contains("Module will never be effective", Logged(() => fade.OnInit(fadeHelper)));
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void ExamplePrintsTheFieldsVariablesBonesAndModuleWeightsForItsInput()
    {
        // The fourth argument reappears as the printed seed, and the last three reappear as the
        // ankle position the IK limb reaches.
        string output = Logged(() => Procedural.Program.Main(new[] { "4", "2", "4", "3", "0.5", "0.6", "0.3" }));
        Assert.Contains("SG_RandomTunnels (Random tunnel shape): origin (0, 0, 0)", output);
        Assert.Contains("Variables: Cells = ", output);
        Assert.Contains("Seed = 3", output);
        Assert.Contains("Frame 60: IK weight 1.00", output);
        Assert.Contains("ankle (0.50, 0.60, 0.30)", output);
        Assert.Contains("glue floor 0.25, ignore mid False, height glue levels 2; fade weight 0.499", output);
    }
}
