/*
 * Merges the meshes of this object and its children into one mesh on this object, hiding the
 * source renderers. Each source mesh keeps its own material as a separate submesh.
 */
using UnityEngine;


public class CombineMeshes : MonoBehaviour {

    public void CombineMeshs() {
        //合并之前保存原有的MeshRenderer组件的材质，因为在通过脚本来添加组件之后就无法再通过面板来设置材质了
        MeshRenderer[] meshRenders = gameObject.GetComponentsInChildren<MeshRenderer>();
        // The materials are kept by renderer index so that they can become the submesh materials
        // of the merged renderer.
        Material[] material = new Material[meshRenders.Length];
        for (int i = 0; i < meshRenders.Length; i++) {
            material[i] = meshRenders[i].sharedMaterial;
        }

        //得到所有子对象的MeshFilter
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];

        //遍历每个子对象，获取Mesh信息
        for (int i = 0; i < meshFilters.Length; i++) {
            combine[i].mesh = meshFilters[i].sharedMesh;
            // Moves each mesh from its own local space into this object's local space, so the
            // merged mesh stays in the same place in the world.
            combine[i].transform = transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
            // Hides the renderer at the same index as the filter, so that only the merged mesh
            // draws.
            meshRenders[i].enabled = false;//关闭子对象显示
        }

       
      MeshRenderer tempRender = gameObject.AddComponent<MeshRenderer>();        
        MeshFilter tempFilter = gameObject.AddComponent<MeshFilter>();//添加组件
        tempFilter.mesh = new Mesh();
        // With false, submeshes are not merged. Submesh i comes from filter i and lines up with
        // material[i].
        tempFilter.mesh.CombineMeshes(combine, false);
        gameObject.SetActive(true);//false表示不合并材质球，就是说合并后还是有多个材质球，true 反之
        //将之前保存下来的MeshRenderer组件的材质赋值给tempRender的sharedMaterial
        tempRender.sharedMaterials = material;
    }

}
