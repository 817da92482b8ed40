/*
 * In Start, logs each listed object's MeshRenderer material: its shader name, material name and
 * every color, vector, range, float and texture property value. Other property types are skipped.
 */
using UnityEngine;

public class ScrDebugShaders : MonoBehaviour
{
	[SerializeField] GameObject[] obj;

	Material mat;
	Shader shad;

    private void Start()
	{
		int i = 0;
		foreach (var item in obj)
		{
			// break, not continue: the first null entry ends the listing for all later entries.
			if (item == null)
				break;

			// Incremented before logging, so printed indices start at 1.
			i++;
			mat = item.GetComponent<MeshRenderer>().material;
			shad = mat.shader;
			print("Object Index ------------------ " + i);
			print("Base Material Info:");
			print("ShaderName: " + shad.name);
			print("MaterialName: " + mat.name);
			print(" ");
			print("Properties:");
			for (int ii = 0; ii < shad.GetPropertyCount(); ii++)
			{
				string propName = shad.GetPropertyName(ii);
				int propId = shad.GetPropertyNameId(ii);
				if (shad.GetPropertyType(ii) == UnityEngine.Rendering.ShaderPropertyType.Color){
					print(propName + ": " + mat.GetColor(propId));
				}else if (shad.GetPropertyType(ii) == UnityEngine.Rendering.ShaderPropertyType.Vector){
					print(propName + ": " + mat.GetVector(propId));
				}
				if ( shad.GetPropertyType(ii) == UnityEngine.Rendering.ShaderPropertyType.Range){
					print(propName + ": " + mat.GetFloat(propId));
				}if (shad.GetPropertyType(ii) == UnityEngine.Rendering.ShaderPropertyType.Float){
					print(propName + ": " + mat.GetFloat(propId));
				}else if (shad.GetPropertyType(ii) == UnityEngine.Rendering.ShaderPropertyType.Texture){
					Texture texture = mat.GetTexture(propId);
					// A texture slot with nothing assigned prints "null".
					print(propName + ": " + (texture != null ? texture.name : "null"));
				}
			}
		}
	}
}
