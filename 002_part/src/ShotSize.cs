/*
 * A width and height with a label, written by XmlSerializer as attributes, which needs the
 * parameterless constructor. 1920 by 1080 gives "(1920,1080)" from ToString and "1920x1080" from
 * GetFileNameBase.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ShotSize {
	[XmlAttribute("width")]
	public int width;
	
	[XmlAttribute("height")]
	public int height;
	
	[XmlAttribute("label")]
	public string label= string.Empty;
	
	public ShotSize() {}
	
	public ShotSize( int x, int y ) {
		width= x;
		height= y;
	}
	
	public override string ToString () {
		return "("+ width+ ","+ height+ ")";
	}
	
	public string GetFileNameBase() {
		return width+ "x"+ height;
	}
}
