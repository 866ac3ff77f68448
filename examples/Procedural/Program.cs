/*
 * Runs two console demos driven by command-line numbers. Main parses up to seven arguments. Plan
 * builds four shape-generated fields and runs a short chain of planner nodes over them. Animate
 * drives a three-bone leg toward a target point for sixty fixed steps. Plan seeds
 * UnityEngine.Random before building anything, so the field contents follow the seed argument.
 * Both stages print their state after every step, so the output is a step-by-step trace rather
 * than a single result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BELRORASpace.FProceduralAnimation;
using BELRORASpace.FTools;
using BELRORASpace.Generating;
using BELRORASpace.Generating.Planner;
using BELRORASpace.Generating.Planner.Nodes;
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

namespace Procedural
{
    public static class Program
    {
        /// <summary>
        /// Concrete fade module used by Animate. Its fade callback does nothing with fadeValue, so
        /// the frame report reads the module's enabledMultiplier directly.
        /// </summary>
        class LayerFade : LAM_FadeOnAnimatorStatusBase
        {
            public override void OnFadeAction(LegsAnimator.LegsAnimatorCustomModuleHelper helper, float fadeValue)
            {
            }
        }

        /// <summary>
        /// Parses args[index] as a float with the invariant culture, so "0.5" reads the same under
        /// any locale. It returns fallback when the argument is absent or doesn't parse. For
        /// example, with args {"8"}, index 0 gives 8 and index 1 gives the fallback.
        /// </summary>
        static float Arg(string[] args, int index, float fallback)
        {
            return args.Length > index && float.TryParse(args[index], NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : fallback;
        }

        public static void Main(string[] args)
        {
            // Arguments 0 to 2 are parsed as floats and then truncated by the int cast, so "5.9"
            // becomes 5. With no arguments the grid is 5 by 2 by 5.
            var dimensions = new Vector3Int((int)Arg(args, 0, 5), (int)Arg(args, 1, 2), (int)Arg(args, 2, 5));
            int seed = (int)Arg(args, 3, 7);
            // Arguments 4 to 6 give the leg target, which defaults to (0.6, 0.5, 0.4).
            var target = new Vector3(Arg(args, 4, 0.6f), Arg(args, 5, 0.5f), Arg(args, 6, 0.4f));
            Console.WriteLine($"Fields {dimensions}, seed {seed}");
            Plan(dimensions, seed);
            Console.WriteLine($"Leg target {target}");
            Animate(target);
        }

        static void Plan(Vector3Int dimensions, int seed)
        {
            // Seeding before the generators are built makes their output repeat for the same seed
            // argument.
            UnityEngine.Random.InitState(seed);
            var mod = new FieldModification();
            var generators = new ShapeGeneratorBase[]
            {
                new SG_NoShape(),
                new SG_LineGenerate { PathEnd = dimensions - Vector3Int.one },
                new SG_PerlinNoiseGenerating { Width = dimensions.x, YLevels = dimensions.y, Depth = dimensions.z },
                new SG_RandomTunnels()
            };
            foreach (ShapeGeneratorBase generator in generators)
            {
                // Each generator gets its own planner with the same size and seed, and its checker
                // becomes that field's cell set. Fields enter FieldsMatrix in array order, so
                // index 2 holds the Perlin noise field.
                var field = new FieldPlanner { _FieldDimensions = dimensions, CurrentSeed = seed };
                field.d.Checker = generator.GetChecker(field);
                mod.FieldsMatrix.Fields.Add(field);
                Console.WriteLine($"{generator.GetType().Name} ({generator.TitleName()}): origin {field.d.Checker.Center}, {field.d.Checker.Count} cells: {string.Join(" ", field.d.Checker)}");
            }
            // The Perlin field's result is lifted to dimensions.y + 3 (5 with the defaults). This
            // same result is passed to every node executed below.
            PlannerResult dropped = mod.FieldsMatrix.Fields[2].d;
            dropped.localPos.value = new Vector3(0f, dimensions.y + 3, 0f);

            // Cells holds the total cell count over all four fields, summed once when this node is
            // built.
            var cells = new PR_SetLocalVariable { GeneratorParent = mod, VName = "Cells", Input = new PGGUniversalPort { Value = mod.FieldsMatrix.Fields.Sum(f => f.d.Checker.Count) } };
            // The Seed value is not set on Input itself; it sits on the port that Input is
            // connected to.
            var seedVariable = new PR_SetLocalVariable { GeneratorParent = mod, VName = "Seed", Input = new PGGUniversalPort { Connection = new PGGUniversalPort { Value = seed } } };
            // The command node's instruction is centred on the Seed node, with NodeInstructionDrag
            // switched on.
            var command = new MR_GetCommandDirection { GeneratorParent = mod, AssignedInstruction = new PlannerInstruction { CenterNode = seedVariable }, NodeInstructionDrag = true };
            var nodes = new PGGPlanner_ExecutionNode[]
            {
                cells,
                seedVariable,
                new PR_Rewire(),
                new PR_CenterFieldOrigin { GeneratorParent = mod },
                new PR_PushInDirToAlign { GeneratorParent = mod, ToPush = new PGGPlannerPort { Value = 2 }, CollisionWith = new PGGPlannerPort(), PushDirection = new PGGVector3Port { Value = Vector3.down } },
                command
            };
            var print = new PlanGenerationPrint();
            // Every node that is a PlannerRuleBase is prepared before any node runs, so no node
            // starts on unprepared state.
            foreach (PGGPlanner_ExecutionNode node in nodes)
            {
                (node as PlannerRuleBase)?.PreGeneratePrepare();
            }
            foreach (PGGPlanner_ExecutionNode node in nodes)
            {
                // Reading nodes only get their start-of-read call; all other nodes execute against
                // the print and the lifted field. Every field's position is printed after each
                // node, so any move a node makes shows up at that step.
                if (node.NodeType == PGGPlanner_NodeBase.EPlannerNodeType.Reading)
                {
                    ((PlannerRuleBase)node).OnStartReadingNode();
                }
                else
                {
                    node.Execute(print, dropped);
                }
                Console.WriteLine($"{node.GetDisplayName()}: field positions {string.Join(" ", mod.FieldsMatrix.Fields.Select(f => f.d.localPos.value))}");
            }
            // Reports what the variable nodes left in the modification's local variables and what
            // the command node computed.
            Console.WriteLine($"Variables: {string.Join(", ", mod.LocalVariables.Select(v => v.Name + " = " + v.Value))}");
            Console.WriteLine($"Command direction {command._varDir}, instruction unused {command.AssignedInstruction.UnusedBehaviour}");
        }

        static void Animate(Vector3 target)
        {
            // The pelvis sits at height 2 with a straight vertical chain under it: hip at y 2,
            // knee at 1 and ankle at 0, all at x 0.2, so each bone is 1 unit long. Positions are
            // assigned after parenting, so they are world positions.
            var pelvis = new GameObject("Pelvis");
            pelvis.transform.position = new Vector3(0f, 2f, 0f);
            Transform hip = new GameObject("Hip").transform, knee = new GameObject("Knee").transform, ankle = new GameObject("Ankle").transform;
            hip.SetParent(pelvis.transform);
            knee.SetParent(hip);
            ankle.SetParent(knee);
            hip.position = new Vector3(0.2f, 2f, 0f);
            knee.position = new Vector3(0.2f, 1f, 0f);
            ankle.position = new Vector3(0.2f, 0f, 0f);
            var limb = new SyrotixIK_Limb();
            limb.SetBones(hip, knee, ankle);
            var weight = new FMuscle_Float();
            var heading = new FMuscle_Angle();
            // facing is the yaw toward the target in degrees, from atan2(x, z). For the default
            // (0.6, 0.5, 0.4) that is atan2(0.6, 0.4), about 56.3. ikWeight and yaw start at 0 and
            // are eased toward 1 and facing in the loop.
            float ikWeight = 0f, yaw = 0f, facing = Mathf.Atan2(target.x, target.z) * Mathf.Rad2Deg;

            var legs = pelvis.AddComponent<LegsAnimator>();
            legs.AnimationClipName = "Walk";
            legs.Mecanim = pelvis.AddComponent<Animator>();
            legs.Mecanim.runtimeAnimatorController = new RuntimeAnimatorController { name = "Legs", animationClips = new[] { new AnimationClip { name = "Walk" } } };
            // Two layers are added: the first at full weight, the second at 0.5 and tied to the
            // hash of "Walk".
            legs.AnimatorLayers.Add(new LegsAnimator.AnimatorLayer { Weight = 1f });
            legs.AnimatorLayers.Add(new LegsAnimator.AnimatorLayer { Weight = 0.5f, StateHash = "Walk".GetHashCode() });
            var leg = new LegsAnimator.Leg();
            var modules = new LegsAnimatorControlModuleBase[]
            {
                new LAM_AnimationCurvesGlueCondition
                {
                    _play_FloorValueBelow = new LegsAnimator.Variable { VariableName = "Floor", Value = 0.25f },
                    _play_IgnoreMidConditions = new LegsAnimator.Variable { VariableName = "Clips", Value = new List<int> { "walk".GetHashCode() } },
                    _play_AllowHeightGlueOnLevels = new LegsAnimator.Variable { VariableName = "Levels", Value = 2f }
                },
                new LayerFade
                {
                    stateHashes = new List<int> { "Walk".GetHashCode() },
                    tagHashes = new List<int> { 0 },
                    _fadeSpeedV = new LegsAnimator.Variable { VariableName = "Speed", Value = 5f },
                    _layerV = new LegsAnimator.Variable { VariableName = "Layer", Value = 1f }
                }
            };
            // One helper is made per module, all pointing at the same LegsAnimator. helpers[i]
            // must stay paired with modules[i], because every later call passes them by index.
            var helpers = modules.Select(m => new LegsAnimator.LegsAnimatorCustomModuleHelper { LegAnimator = legs }).ToArray();
            for (int i = 0; i < modules.Length; i++)
            {
                // Modules are initialised once, before the first step.
                modules[i].OnInit(helpers[i]);
            }

            // Sixty steps of 0.02 cover 60 × 0.02 = 1.2 seconds.
            for (int frame = 1; frame <= 60; frame++)
            {
                Engine.Frame(0.02f);
                // Both muscles use the same 40 and 10 parameters. The weight eases from 0 toward 1
                // and the yaw from 0 toward facing, each carrying its value from step to step
                // through the local variable.
                ikWeight = weight.Update(Time.deltaTime, ikWeight, 1f, 40f, 10f);
                yaw = heading.Update(Time.deltaTime, yaw, facing, 40f, 10f);
                // The pelvis turns to this step's yaw before the limb updates, so the hip the limb
                // starts from has already turned.
                pelvis.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
                limb.CompiledWeight = ikWeight;
                limb.targetPosition = target;
                limb.Update();
                // For each module, the capture-update call runs before the late-update call for
                // the single leg.
                for (int i = 0; i < modules.Length; i++)
                {
                    modules[i].OnAfterAnimatorCaptureUpdate(helpers[i]);
                    modules[i].Leg_LateUpdate(helpers[i], leg);
                }
                // Reports on frames 15, 30, 45 and 60, four times in all.
                if (frame % 15 == 0)
                {
                    Console.WriteLine($"Frame {frame}: IK weight {ikWeight:F2}, yaw {yaw:F1}, hip {hip.position} knee {knee.position} ankle {ankle.position}");
                    Console.WriteLine($"  glue floor {leg.LegSolverOverwrite_AnimatedFloorValueBelow}, ignore mid {leg.LegSolverOverwrite_IgnoreMidConditions}, height glue levels {leg.LegSolverOverwrite_AllowHeightGlueOnLevels}; fade weight {((LayerFade)modules[1]).enabledMultiplier:F3}");
                }
            }
            // Destroying the pelvis also removes the hip, knee and ankle objects parented under
            // it.
            UnityEngine.Object.DestroyImmediate(pelvis);
        }
    }
}
