using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.ProjectData;

namespace Jalranix.ZALRERIO.PrecastWall.SandwichWall;

/// <summary>
/// Wall data for sandwich walls, which creates the matching part, field and assembly data.
/// </summary>
[DataContract]
public class ItWallSW : ItWallML
{
    [Obsolete("Only for internal use")]
    public ItWallSW()
    {
    }

    public ItWallSW(Document doc, double dWallWidth) : base(doc, dWallWidth, ProductType.SandwichWall)
    {
    }

    public override ItBase createExtendedDataElement() => new ItWallPartSW();

    public override ItBase createExtendedDataField() => new ItWallFieldSW();

    public override ItBase createExtendedDataAssembly() => new ItWallAssemblySW();
}

[DataContract]
public class ItWallFieldSW : ItWallFieldML
{
    public ItWallFieldSW() : base() => productType = ProductType.SandwichWall;

    [OnDeserialized]
    public void onDeserialized(StreamingContext context)
    {
        productType = ProductType.SandwichWall;
    }
}

[DataContract]
public class ItWallPartSW : ItWallElementML
{
    public ItWallPartSW() : base(ProductType.SandwichWall)
    {
    }
}

[DataContract]
public class ItWallAssemblySW : ItWallAssemblyML
{
    public ItWallAssemblySW() : base(ProductType.SandwichWall)
    {
    }
}

/// <summary>
/// Splits a sandwich wall into parts within the limits of the sandwich wall project data.
/// </summary>
public class ItSplitWallSW : ItSplitWallML
{
    public ItSplitWallSW(ItPartsToDivide partsDivided) : base(partsDivided)
    {
    }

    public override ItSplit.Result split()
    {
        // Wall data must exist before the base split reads it.
        createExtendedData(Parent);
        return base.split();
    }

    protected override bool setExtendedDataPart(Part part, ItWallElement wallPart)
    {
        base.setExtendedDataPart(part, wallPart);
        if (wallPart is ItWallPartSW wallPartSW)
        {
            part.save(wallPartSW, ItBase.guid);
            return true;
        }
        return false;
    }

    protected override void initSplitting(Element elem, Element elemParent)
    {
        Wall inWall = elem.getWallOrMainElementAsWall();
        if (inWall == null)
            return;

        if (inWall.load<ItWallSW>(ItBase.guid) == null)
            inWall.createExtendedData(ProductType.SandwichWall);

        ItProjectData projectData = elem.Document.ProjectInformation.load<ItProjectData>(ItProjectData.guid);
        if (projectData == null)
        {
            projectData = ItProjectData.Instance(elem.Document);
            elem.Document.ProjectInformation.save(projectData, ItProjectData.guid);
        }
        else
        {
            projectData.doc = elem.Document;
        }

        if (projectData.getProjData(productType()) is ItProjDataWallSW wProj)
        {
            MinDimension = wProj.minWallLength;
            MaxDimension = wProj.maxWallLength;
            minWallHeight = wProj.minWallHeight;
            maxWallHeight = wProj.maxWallHeight;
            MaxWeight = wProj.maxWeight;
        }

        base.initSplitting(elem, elemParent);
    }

    protected override ProductType productType()
    {
        return ProductType.SandwichWall;
    }
}

public class ItToDoWallSW : ItToDoWallML
{
    public ItToDoWallSW(Wall wall, string sName) : base(wall, sName)
    {
    }

    public ItWallSW wallSW => elemInfo.data as ItWallSW;

    public ItWallFieldSW wallFieldSW => elemInfo.data as ItWallFieldSW;

    public ItWallPartSW wallPartSW => elemInfo.data as ItWallPartSW;
}

public class ItUpdateWallSW : ItUpdateWallML
{
    public ItUpdateWallSW(Document doc) : base(doc, ProductType.SandwichWall)
    {
        updateWallFieldLF = new ItUpdateWallFieldSW(doc);
        updateWallPartLF = new ItUpdateWallPartSW(doc);
    }
}

public class ItUpdateWallFieldSW : ItUpdateWallFieldML
{
    public ItUpdateWallFieldSW(Document doc) : base(doc, ProductType.SandwichWall)
    {
        updateWallPartLF = new ItUpdateWallPartSW(doc);
    }
}

public class ItUpdateWallPartSW : ItUpdateWallPartML
{
    public ItUpdateWallPartSW(Document doc) : base(doc, ProductType.SandwichWall)
    {
    }

    protected override ItLiftersWall lifterWall(Part part, ItWallAssembly elemData)
    {
        return new ItLiftersWallSW(part, elemData);
    }

    protected override ItWallAssembly createElementData()
    {
        return new ItWallAssemblySW();
    }
}
