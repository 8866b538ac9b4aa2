/*
 * Sets up a 3D character view: the link's first three slots supply the head transform, the root
 * skinned mesh renderer and the animator. The constructor then merges the skinned meshes below the
 * root renderer into that renderer. On enable it plays "idle2" and starts a random 2–5 second
 * timer. While the talk flag is set, each update counts the timer down, plays "idle3" when it
 * drops below zero and restarts it at 5–10 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;

namespace com.telsaren.wolf.gameui
{
    public class Charactor3DRelation : RelationView
    {
        private Transform head;
        private SkinnedMeshRenderer root_mesh_renderer;
        private Animator animator;

        /// <summary>
        /// Seconds left before the next "idle3" clip; it only counts down while talk is true.
        /// </summary>
        private float clock_action;

        private bool talk;

        public Charactor3DRelation(RelationLink list) : base(list)
        {
            head = list.GetLinkComponent<Transform>(0);
            root_mesh_renderer = list.GetLinkComponent<SkinnedMeshRenderer>(1);
            animator = list.GetLinkComponent<Animator>(2);
            CombineMesh(GetGameObject());
        }

        public void SetTalk(bool talk)
        {
            this.talk = talk;
        }

        internal void SetAvatar(string avatar)
        {
        }

        public void PlaySit()
        {
            animator.Play("idle2");
            // PlaySit restarts the countdown, so the first "idle3" comes 2 to 5 seconds of talking
            // after this call.
            clock_action = UnityEngine.Random.Range(2.0f, 5.0f);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            PlaySit();
        }

        internal Transform GetHead()
        {
            return head;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (talk)
            {
                clock_action -= Time.deltaTime;
                // Example: with 3.2 s left and talk on, "idle3" plays after about 3.2 s of frames,
                // then the clip repeats every 5–10 s while talk stays on.
                if (clock_action < 0)
                {
                    animator.Play("idle3");
                    clock_action = UnityEngine.Random.Range(5.0f, 10.0f);
                }
            }
        }


        /**
   * 合并蒙皮网格
   */
        private GameObject CombineMesh(GameObject root)
        {
            // Returns null and merges nothing when there is no root or no root renderer; the
            // constructor ignores the return value.
            if (root == null || root_mesh_renderer == null)
            {
                return null;
            }
            float t1 = Time.realtimeSinceStartup;
            List<CombineInstance> combineInstances = new List<CombineInstance>();
            List<Material> materials = new List<Material>();
            List<Transform> bones = new List<Transform>();
            Transform[] transforms = root.GetComponentsInChildren<Transform>(true);
            // GetComponentsInChildren also returns the root renderer itself if it carries one,
            // which the loop skips.
            SkinnedMeshRenderer[] skinr = root_mesh_renderer.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            foreach (SkinnedMeshRenderer smr in skinr)
            {
                if (smr == root_mesh_renderer)
                {
                    continue;
                }
                // Materials go in sub-mesh order, so each sub-mesh of the merged mesh lines up
                // with the material at the same index. Example: children with 2 and 1 sub-meshes
                // give 3 combine instances, 3 sub-meshes and 3 materials.
                materials.AddRange(smr.sharedMaterials);
                //Collect all sub meshes of this SkinnedMeshRenderer
                for (int sub = 0; sub < smr.sharedMesh.subMeshCount; sub++)
                {
                    CombineInstance ci = new CombineInstance();
                    ci.mesh = smr.sharedMesh;
                    ci.subMeshIndex = sub;
                    combineInstances.Add(ci);
                }
                //Collect all skeletons belonging to SkinnedMeshRenderer
                foreach (Transform bone in smr.bones)
                {
                    // Bones are matched by name against every transform under root, and the first
                    // match wins; a bone with no same-named transform adds nothing to the list.
                    foreach (Transform transform in transforms)
                    {
                        if (transform.name != bone.name)
                        {
                            continue;
                        }
                        bones.Add(transform);
                        break;
                    }
                }
                //Merged renderer, delete tmp mesh
                GameObject.Destroy(smr.gameObject);
            }
            SkinnedMeshRenderer r = root_mesh_renderer;
            r.sharedMesh = new Mesh();
            //merge
            r.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
            r.bones = bones.ToArray();
            foreach (Material mat in materials)
            {
                mat.shader = Shader.Find(mat.shader.name);
            }
            r.materials = materials.ToArray();//set renderer material
            return root;
        }
    }

}
