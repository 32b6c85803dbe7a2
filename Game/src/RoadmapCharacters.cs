/*
 * Placement of a 3D hero on a milestone (MilestoneTab.Hero3DData): the template path it is built
 * from, its X and Y position, its rotation about Y, and a uniform scale. Each float defaults to 0
 * when not set, and that includes scale.
 */
using Ixtarex.Engine;

namespace Game;

public class RoadmapCharacters
{
	private string id;

	private string templatePath;

	private float positionX;

	private float positionY;

	private float rotationY;

	private float scale;

	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public string TemplatePath
	{
		get
		{
			return templatePath;
		}
		set
		{
			templatePath = value;
		}
	}

	public float PositionX
	{
		get
		{
			return positionX;
		}
		set
		{
			positionX = value;
		}
	}

	public float PositionY
	{
		get
		{
			return positionY;
		}
		set
		{
			positionY = value;
		}
	}

	public float RotationY
	{
		get
		{
			return rotationY;
		}
		set
		{
			rotationY = value;
		}
	}

	public float Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}
}
