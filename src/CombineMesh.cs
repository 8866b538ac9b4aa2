/*
 * At Start, merges the meshes of every child MeshRenderer under this object into one new mesh on
 * this object's MeshFilter. It also hides those children and gives this renderer the collected
 * materials.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineMesh : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Combine(GetComponent<MeshRenderer>());

    }

    // Update is called once per frame
    void Update () {
	
	}

    void Combine(MeshRenderer root)
    {
        float start = Time.realtimeSinceStartup;
        List<CombineInstance> comInstances = new List<CombineInstance>();
        List<Material> mats = new List<Material>();
        MeshRenderer[] meshs = root.GetComponentsInChildren<MeshRenderer>(true);

        foreach (MeshRenderer meshRender in meshs)
        {
            // GetComponentsInChildren includes the root itself and inactive children, so the root
            // is skipped here.
            if (meshRender == root)
                continue;

            mats.AddRange(meshRender.sharedMaterials);
            MeshFilter filter = meshRender.GetComponent<MeshFilter>();
            // Each submesh becomes its own instance and, because CombineMeshes is called with
            // mergeSubMeshes false, its own submesh. Materials line up with them only when each
            // renderer has as many shared materials as submeshes; the log below prints both counts
            // for comparison.
            for (int j = 0; j < filter.sharedMesh.subMeshCount; j++)
            {//把物体的子网格一一加入到CombineInstance[]  
                CombineInstance ci = new CombineInstance();
                ci.mesh = filter.sharedMesh;
                ci.transform = filter.transform.localToWorldMatrix;
                ci.subMeshIndex = j;
                comInstances.Add(ci);
            }
            meshRender.gameObject.SetActive(false);
        }

        MeshFilter rootFilter = root.GetComponent<MeshFilter>();

        Debug.Log("Combine Mesh Result:" + mats.Count + "  " + comInstances.Count);

        rootFilter.sharedMesh = new Mesh();
        rootFilter.sharedMesh.CombineMeshes(comInstances.ToArray(), false, true);

        //替换shader
        foreach (Material m in mats)
        {
            // Reassigns each material the shader that Shader.Find returns for the same name.
            m.shader = Shader.Find (m.shader.name);
        }

        root.materials = mats.ToArray();

    }
}
