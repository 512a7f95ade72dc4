/*
 * Only exposes eight public Material fields, set in the Inspector; the class has no methods of its
 * own.
 */
using UnityEngine;

public class PlayerMaterialController : MonoBehaviour
{
    public Material bodyMaterial;
    public Material bodyCurveMaterial; 
    public Material pifengMaterial;
    public Material pifengCurveMaterial;
    public Material pifengRimMaterial;
    public Material hujiaMaterial;
    public Material hujiaCurveMaterial;
    public Material rimMaterial;
   
  
}
