/*
 * Merges the skinned meshes of the items registered through Init and AddItemToList into one mesh
 * on a target SkinnedMeshRenderer. CombineMeshes is a coroutine that yields between stages, so the
 * work is spread over several frames. It first groups every item submesh by shader name. For each
 * shader it then merges those submeshes into one mesh, remaps their bone indices onto the target's
 * bone list, packs their main textures into an atlas and rewrites their UVs into it. The
 * per-shader meshes are finally merged as separate submeshes, each with its own combined material,
 * and assigned to the target with the target's original bind poses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinnedMeshCombiner: MonoBehaviour   {
    /// <summary>
    /// Copied to the target renderer's shadow settings at the end of CombineMeshes.
    /// </summary>
    public bool CastShadows;
    public bool ReceiveShadows;
    
    public class ColorParams {
        public Color fur = Color.white;
        public Color skin = Color.white;
        public Color hair = Color.white;
        
        public ColorParams() {
        }
        public ColorParams(Color aFur, Color aSkin, Color aHair) {
            fur = aFur;
            skin = aSkin;
            hair = aHair;
        }
    }
    
    /// <summary>
    /// Items to merge. This stays null until Init runs, so Init must come before AddItemToList and
    /// CombineMeshes. An item added twice contributes its submeshes twice.
    /// </summary>
    List<GameObject> _itemsList;

    private class MeshError: Exception {
        public MeshError(string message) : base(message) {
        }
    }

    public void Init() {
        _itemsList = new List<GameObject>();
    }
    public void AddItemToList(GameObject itemObj) {
        _itemsList.Add(itemObj);
    }

    /// <summary>
    /// One submesh of one item, stored under its shader's name so that all submeshes sharing a
    /// shader end up in one merged mesh.
    /// </summary>
    struct MaterialInfo {
        public Material _material;
        public Shader _shader;
        public int _subMeshIndex;    
        public Mesh _mesh;
        public GameObject _item;
    }

    /// <summary>
    /// Concatenates each instance's bone weights in list order, which is the vertex order
    /// CombineMeshes produces for the same list. The array is sized from the vertex counts: meshes
    /// with 300 and 200 vertices give 500 weights, and the second block starts at index 300.
    /// </summary>
    private BoneWeight[] GetCombinedBoneWeights(List<CombineInstance> combineInstanceList) {
        int boneWeightCount = 0;
        foreach (var codeInst in combineInstanceList){ 
            boneWeightCount += codeInst.mesh.vertexCount;
        }
        BoneWeight[] boneWeights = new BoneWeight[boneWeightCount];

        int destinationIndex = 0;
        foreach (CombineInstance tempCode in combineInstanceList){
            Array.Copy(tempCode.mesh.boneWeights, 0, boneWeights, destinationIndex, tempCode.mesh.boneWeights.Length);
            destinationIndex += tempCode.mesh.boneWeights.Length;
        }    
        return boneWeights;
    }

    /// <summary>
    /// Targets the first SkinnedMeshRenderer found on this object or its children.
    /// </summary>
    public IEnumerator CombineMeshes(ColorParams colorParams) {
        return CombineMeshes(colorParams, GetComponentInChildren<SkinnedMeshRenderer>());
    }
    
    /// <summary>
    /// The target renderer's bones and bind poses define the skeleton that everything is remapped
    /// onto; its mesh and materials are replaced at the end.
    /// </summary>
    public IEnumerator CombineMeshes(ColorParams colorParams, SkinnedMeshRenderer smr) {
        var shaderToMaterialDic = new Dictionary<string, List<MaterialInfo>>();
        var finalMeshes = new Dictionary<Mesh, Material>();
        var itemSmrs = new Dictionary<GameObject, SkinnedMeshRenderer>();

        // Items with no renderer or no mesh are logged and skipped, so they are left out of the
        // result.
        for (int i = 0; i < _itemsList.Count; i++) {
            var itemSmr = _itemsList[i].GetComponentInChildren<SkinnedMeshRenderer>();
            if (itemSmr == null) {
                Logger.LogError(String.Format("Item {1} on {0} is missing a SkinnedMeshRenderer.", name, _itemsList[i].name));
                continue;
            }
            if (itemSmr.sharedMesh == null) {
                Logger.LogError(String.Format("Item {1} on {0} is missing a Mesh.", name, _itemsList[i].name));
                continue;
            }
            itemSmrs[_itemsList[i]] = itemSmr;
            var itemMaterials = itemSmr.sharedMaterials;
            // The material's slot index is used as the submesh index, so material j is paired with
            // submesh j of the item mesh.
            for (int j = 0; j < itemMaterials.Length; j++) {
                var mat = itemMaterials[j];
                var shader = mat.shader;
                
                if (!shaderToMaterialDic.ContainsKey(shader.name)){
                    shaderToMaterialDic[shader.name] = new List<MaterialInfo>();
                }
                var matInfo = new MaterialInfo();
                matInfo._material = mat;
                matInfo._subMeshIndex = j;
                matInfo._mesh = itemSmr.sharedMesh;
                matInfo._item = _itemsList[i];
                matInfo._shader = shader;
                
                shaderToMaterialDic[shader.name].Add(matInfo);
            }
        }

        yield return null;

        // Maps each bone name to its index in the target's bone list. Bind poses are copied from
        // the target's current mesh by the same index, so that mesh needs at least one bind pose
        // per bone. A repeated bone name makes Dictionary.Add throw.
        var totalBindPoses = new Matrix4x4[smr.bones.Length];
        var boneHash = new Dictionary<string, int>();
        for (int i = 0; i < smr.bones.Length; i++) {
            var boneName = smr.bones[i].name;
            boneHash.Add(boneName, i);
            totalBindPoses[i] = smr.sharedMesh.bindposes[i];
        }

        /*For each shaders*/
        foreach (var shader in shaderToMaterialDic){
            // Parallel per-shader arrays, indexed in the order entries are added below. They hold
            // each entry's vertex count, atlas slot and owning item.
            var localCombineInstances = new List<CombineInstance>();
            var localSubmeshToTexture = new int[shader.Value.Count];
            var localSubmeshVertexCount = new int [shader.Value.Count];
            var localSubmeshToItem = new GameObject[shader.Value.Count];
            
            var localSubMeshIdx = 0;

            var textureDic = new Dictionary<string, Texture2D>();
            var textures = new List<Texture2D>();

            var nbVertices = 0;
            
            /*Material for the shader*/
            foreach (var materialInfo in shader.Value){
                // Submeshes without a main texture are left out of the merged mesh entirely, so
                // the arrays sized above can have unused trailing entries.
                if (materialInfo._material.mainTexture == null) {
                    continue;

                }
                Texture2D submeshNewTexture = null;
                var textureName = materialInfo._material.mainTexture.name;
                // Textures are deduplicated by name: submeshes whose textures share a name share
                // one copy and one atlas slot. The copies are destroyed after packing.
                if (!textureDic.ContainsKey(textureName)){
                    submeshNewTexture = (Texture2D)Instantiate(materialInfo._material.mainTexture as Texture2D, Vector3.one * 1000, Quaternion.identity);
                    textureDic.Add(textureName, submeshNewTexture);
                    textures.Add(submeshNewTexture);
                } else {
                    submeshNewTexture = textureDic[textureName];
                }
    
                var ci = new CombineInstance();
                ci.mesh = materialInfo._mesh;
                ci.subMeshIndex = materialInfo._subMeshIndex;
                
                // The full vertex count of the source mesh is added for each entry. This total
                // sizes the bone weight array and sets the per-entry ranges used to pick each
                // vertex's atlas rectangle.
                nbVertices += ci.mesh.vertexCount;
                
                localCombineInstances.Add(ci);
                localSubmeshVertexCount[localSubMeshIdx] = ci.mesh.vertexCount;
                localSubmeshToTexture[localSubMeshIdx] = textures.IndexOf(submeshNewTexture);
                localSubmeshToItem[localSubMeshIdx] = materialInfo._item;

                localSubMeshIdx++;
            }
            
            yield return null;
            
            // A shader whose submeshes all lacked textures produces no mesh and no material.
            if (localCombineInstances.Count == 0) {
                continue;
            }
            
            var totalBoneWeight = new BoneWeight[nbVertices];

            var recalculatedIndexesCount = 0;
            // Rewrites each entry's bone weights from the item's own bone indices to the target's.
            // The results are written one after another into a single array, in the same order the
            // entries are merged.
            for (int i = 0; i < localCombineInstances.Count; i++) {
                var smrLocal = itemSmrs[localSubmeshToItem[i]];
                var bones = smrLocal.bones;
                var c      = localCombineInstances[i];
                var boneWeights = c.mesh.boneWeights;
                //Fill an array that convert from the item to model bone Idx
                var itemToModelBoneIdx = new int[bones.Length];
                for (int x = 0; x < bones.Length; x++){
                    var boneName = bones[x].name;
                    if (!boneHash.ContainsKey(boneName)) {
                        Logger.LogWarning(String.Format("Item bone {0} does not exist in model {1} bone list. ", boneName, name));
                        continue;
                    }
                    itemToModelBoneIdx[x] = boneHash[boneName];
                }
                
                // Only the first two influences per vertex are copied. A bone index outside the
                // item's bone array throws; the error is logged and the rest of that entry's
                // vertices are not remapped.
                for (int x = 0; x < boneWeights.Length; x++) {
                    try {
                        totalBoneWeight[recalculatedIndexesCount].weight0 = boneWeights[x].weight0;
                        totalBoneWeight[recalculatedIndexesCount].boneIndex0 = itemToModelBoneIdx[boneWeights[x].boneIndex0];
                        totalBoneWeight[recalculatedIndexesCount].weight1 = boneWeights[x].weight1;
                        totalBoneWeight[recalculatedIndexesCount].boneIndex1 = itemToModelBoneIdx[boneWeights[x].boneIndex1];
                        recalculatedIndexesCount++;
                    } catch (Exception ex) {
                        var go = localSubmeshToItem[i];
                        Logger.LogError(String.Format("Error in bone remapping on {4}: Bone0(idx: {0}, w: {1}) , Bone1(idx: {2}, w: {3})",
                            boneWeights[x].boneIndex0, boneWeights[x].weight0,
                            boneWeights[x].boneIndex1, boneWeights[x].weight1
                            , go.name), go);
                        Logger.LogError(ex);
                        break;
                    }
                }
            }
            
            var shaderMesh = new Mesh();
            // Merging into a single submesh lets one atlas material cover every entry of this
            // shader. Transforms are not applied, so vertices stay in each mesh's own space.
            shaderMesh.CombineMeshes(localCombineInstances.ToArray(), true, false);
            shaderMesh.name = shader.Key + " Mesh";
            shaderMesh.boneWeights = totalBoneWeight;
            
            // PackTextures resizes this placeholder. It returns each input's rectangle in 0–1
            // atlas coordinates, in the order of the textures list that localSubmeshToTexture
            // indexes.
            var textureAtlas = new Texture2D(1, 1);

            yield return null;

            var packingResult = textureAtlas.PackTextures(textures.ToArray(), 0);
        
            var originalUVs = shaderMesh.uv;
            var atlasUVs = new Vector2[originalUVs.Length];

            localSubMeshIdx = 0;
            var vertTracker = 0;
            yield return null;
            // Walks the vertices in merge order, using each entry's vertex count to decide which
            // atlas rectangle applies.
            for (int i = 0; i < atlasUVs.Length; i++) {
                var textureIdx = localSubmeshToTexture[localSubMeshIdx];

                // Negative coordinates are wrapped by adding 1 before scaling; for example, u =
                // -0.25 becomes 0.75.
                if (originalUVs[i].x < 0) {
                    originalUVs[i].x = 1 + originalUVs[i].x;
                }
                if (originalUVs[i].y < 0) {
                    originalUVs[i].y = 1 + originalUVs[i].y;
                }

                // Maps the 0–1 coordinate into the texture's atlas rectangle; for example, xMin
                // 0.5, xMax 1 and u 0.75 give 0.875.
                atlasUVs[i].x = Mathf.Lerp(packingResult[textureIdx].xMin, packingResult[textureIdx].xMax, originalUVs[i].x);
                atlasUVs[i].y = Mathf.Lerp(packingResult[textureIdx].yMin, packingResult[textureIdx].yMax, originalUVs[i].y);
            
                // Advances to the next entry after its last vertex. With counts 4 and 6, indices
                // 0–3 use entry 0 and indices 4–9 use entry 1.
                if (i >= localSubmeshVertexCount[localSubMeshIdx] + vertTracker - 1) {
                    vertTracker += localSubmeshVertexCount[localSubMeshIdx];
                    localSubMeshIdx++;
                }
            }

            shaderMesh.uv = atlasUVs;

            // The combined material takes the first submesh's shader and properties, then swaps in
            // the atlas. Only that first submesh's other properties carry over.
            var newMaterial = new Material(shader.Value[0]._shader);
            newMaterial.CopyPropertiesFromMaterial(shader.Value[0]._material);
            newMaterial.name = "Combined " + shader.Key;
            newMaterial.mainTexture = textureAtlas;
            finalMeshes.Add(shaderMesh, newMaterial);

            // The deduplicated copies are no longer needed once their pixels are in the atlas.
            foreach (var t in textures) {
                DestroyImmediate(t);
            }
            
        }
    
        yield return null;

        var finalCombineInstances = new List<CombineInstance>();
        // Materials are filled in the same dictionary enumeration order as the instances, so
        // material k matches submesh k of the final mesh.
        var finalMaterials = new Material[finalMeshes.Count];
        var k = 0;
        foreach (var kvp in finalMeshes) {
            var ci = new CombineInstance();
            ci.mesh = kvp.Key;
            ci.subMeshIndex = 0;

            finalCombineInstances.Add(ci);
            finalMaterials[k] = kvp.Value;
            k++;
        }

        var finalMesh = new Mesh();
        finalMesh.name = "Combined Mesh";
        // Not merging keeps one submesh per shader mesh, each matching one material.
        finalMesh.CombineMeshes(finalCombineInstances.ToArray(), false, false);
        finalMesh.RecalculateBounds();

        // Bind poses come from the target's original mesh because every bone index was remapped to
        // its bone list. Bone weights are read again from the shader meshes in merge order.
        finalMesh.bindposes = totalBindPoses;
        finalMesh.boneWeights = GetCombinedBoneWeights(finalCombineInstances);
        finalMesh.Optimize();
        smr.sharedMesh = finalMesh;
        smr.sharedMaterials = finalMaterials;
        smr.enabled = true;
        smr.castShadows = CastShadows;
        smr.receiveShadows = ReceiveShadows;

        yield break;
    }
}
