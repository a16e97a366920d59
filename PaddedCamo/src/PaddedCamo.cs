/*
 * Swaps the textures on a few armor items for textures embedded in the plugin assembly. Awake
 * loads six textures, then adds Harmony postfixes to item-visual lookup, slot positioning and
 * armor equipping. Every postfix ends in ApplyFinish, which matches the item id and replaces
 * materials whose names start with a chosen prefix. The replacement is a cloned material, cached
 * per source material.
 */
using BepInEx;
using HarmonyLib;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
[BepInPlugin(PluginId,"Padded Camo","1.0.5")]
public sealed class PaddedCamo:BaseUnityPlugin{
 /// <summary>
 /// Item ids checked in ApplyFinish. The mask and armor ids share the looter texture set.
 /// </summary>
 const string PluginId="ralnelin.paddedcamo";const int LooterMask=3000039,LooterArmor=3000038,ScavengerBoots=3000034;
 static readonly int[]PaddedItems={3000010,3000011,3000012};
 static Texture2D paddedColor,paddedSurface,looterColor,looterSurface,scavengerColor,scavengerSurface;
 /// <summary>
 /// Finishes keeps one clone per source material, so later visuals reuse it. PrivateMaterials holds
 /// the clones: their names also start with the prefix and would otherwise be cloned again.
 /// </summary>
 static readonly Dictionary<Material,Material>Finishes=new Dictionary<Material,Material>();
 static readonly HashSet<Material>PrivateMaterials=new HashSet<Material>();
 void Awake(){
  // Surface textures load as linear data and color textures as sRGB. They are loaded before any
  // patch is installed, because the postfixes read them.
  paddedColor=Load("PaddedColor",false);paddedSurface=Load("PaddedSurface",true);
  looterColor=Load("LooterColor",false);looterSurface=Load("LooterSurface",true);
  scavengerColor=Load("ScavengerColor",false);scavengerSurface=Load("ScavengerSurface",true);
  Harmony h=new Harmony(PluginId);
  foreach(string n in new[]{"GetVisuals","GetSpecialVisuals"})h.Patch(AccessTools.Method(typeof(ItemManager),n,new[]{typeof(Item)}),postfix:new HarmonyMethod(typeof(PaddedCamo),"ApplyFinish"));
  h.Patch(AccessTools.Method(typeof(VisualSlot),"PositionVisuals",System.Type.EmptyTypes),postfix:new HarmonyMethod(typeof(PaddedCamo),"ApplyEquippedFinish"));
  // Priority.Last runs this postfix after other postfixes on EquipVisuals that have a higher
  // priority.
  h.Patch(AccessTools.Method(typeof(CharacterVisuals),"EquipVisuals",new[]{typeof(EquipmentSlot.EquipmentSlotIDs),typeof(ArmorVisuals)}),postfix:new HarmonyMethod(typeof(PaddedCamo),"ApplyArmorFinish"){priority=Priority.Last});
 }
 /// <summary>
 /// The item argument is null here, so ApplyFinish skips its item-to-visual id check.
 /// </summary>
 static void ApplyArmorFinish(ArmorVisuals __1){ApplyFinish(null,__1);}
 static void ApplyEquippedFinish(Item ___m_currentItem,ItemVisual ___m_currentVisual){if(___m_currentVisual)ApplyFinish(___m_currentItem,___m_currentVisual);}
 static Texture2D Load(string name,bool linear){
  // The 2x2 size is replaced by LoadImage. Passing true there also makes the texture non-readable
  // from the CPU.
  Texture2D t=new Texture2D(2,2,TextureFormat.RGBA32,true,linear){name=name,anisoLevel=4};
  using(Stream s=typeof(PaddedCamo).Assembly.GetManifestResourceStream(name))
  using(MemoryStream m=new MemoryStream()){s.CopyTo(m);if(!t.LoadImage(m.ToArray(),true))throw new InvalidDataException(name);}
  return t;
 }
 static void ApplyFinish(Item __0,ItemVisual __result){
  if(!__result)return;
  // The id comes from the visual's name; if that gives zero or less, the visual's ItemID is used.
  int id=__result.GetItemIDFromName();if(id<=0)id=__result.ItemID;
  if(__0&&__0.ItemID!=id)return;
  bool looter=id==LooterMask||id==LooterArmor,boots=id==ScavengerBoots;
  if(!looter&&!boots&&System.Array.IndexOf(PaddedItems,id)<0)return;
  string material=looter?"mat_cha_scavengerArmorBeige":boots?"mat_cha_scavengerArmor":"mat_cha_paddedArmor";
  foreach(Renderer renderer in __result.GetComponentsInChildren<Renderer>(true)){
   // The array is edited in place and assigned back to the renderer only when a slot changed.
   Material[]materials=renderer.sharedMaterials;bool changed=false;
   for(int i=0;i<materials.Length;i++){Material source=materials[i];
    if(source&&!PrivateMaterials.Contains(source)&&source.name.StartsWith(material,System.StringComparison.OrdinalIgnoreCase)){
     Material finish;
     if(!Finishes.TryGetValue(source,out finish)){finish=new Material(source){name=material+" (Padded Camo)"};
     finish.SetTexture("_MainTex",looter?looterColor:boots?scavengerColor:paddedColor);
     finish.SetTexture("_GenTex",looter?looterSurface:boots?scavengerSurface:paddedSurface);
     foreach(string key in new[]{"_DETAIL","_DETAIL_ALBEDO","_DETAIL_MASK","_DETAIL_MULX2","_DETAIL_TEXTURED","_SPEC_COLOR"})finish.DisableKeyword(key);
     finish.EnableKeyword("_NORMALMAP");
     finish.EnableKeyword("_SPECGLOSSMAP");
     // _SpecBoost is set to 0.015 and the other two to 0.035, each only if the shader has that
     // property.
     foreach(string key in new[]{"_SpecBoost","_GlossMin","_SmoothMin"})if(finish.HasProperty(key))finish.SetFloat(key,key=="_SpecBoost"?.015f:.035f);
     Finishes.Add(source,finish);PrivateMaterials.Add(finish);}
        materials[i]=finish;changed=true;
    }
   }
   if(changed)renderer.sharedMaterials=materials;
  }
 }
}
