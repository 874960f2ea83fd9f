// Stand-in for the two WPF types that the ribbon path of the host's UI API names in fields and
// signatures (System.Windows.Media.ImageSource from PresentationCore, System.Windows.Controls.
// Orientation from PresentationFramework), for Mono only, where those assemblies are absent at run
// time and any class holding such a field fails to load. When Mono asks for either assembly, a
// small one is made in memory holding just that type: an abstract ImageSource (no image is ever
// made on that path; with it the few imaging types the precast ribbon names) and the Orientation
// enum. Every other WPF type stays unavailable, as before.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace Autodesk.Windows
{
    internal static class WpfTypesOnMono
    {
        private static readonly Dictionary<string, Assembly> s_made = new Dictionary<string, Assembly>();

        [ModuleInitializer]
        internal static void Register()
        {
            if (Type.GetType("Mono.Runtime") != null)
                AppDomain.CurrentDomain.AssemblyResolve += Resolve;
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            if (name != "PresentationCore" && name != "PresentationFramework")
                return null;
            lock (s_made)
            {
                if (s_made.TryGetValue(name, out Assembly made))
                    return made;
                AssemblyBuilder assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName(name) { Version = new Version(4, 0, 0, 0) }, AssemblyBuilderAccess.Run);
                ModuleBuilder module = assembly.DefineDynamicModule(name);
                if (name == "PresentationCore")
                {
                    TypeBuilder imageSource = module.DefineType("System.Windows.Media.ImageSource", TypeAttributes.Public | TypeAttributes.Abstract);
                    imageSource.DefineDefaultConstructor(MethodAttributes.Family);
                    Type imageSourceType = imageSource.CreateType();
                    DefineImaging(module, imageSourceType);
                }
                else
                {
                    EnumBuilder orientation = module.DefineEnum("System.Windows.Controls.Orientation", TypeAttributes.Public, typeof(int));
                    orientation.DefineLiteral("Horizontal", 0);
                    orientation.DefineLiteral("Vertical", 1);
                    orientation.CreateType();
                }
                s_made[name] = assembly;
                return assembly;
            }
        }

        /// <summary>
        /// The imaging types the precast ribbon (062) names: BitmapSource and BitmapImage, the size
        /// options, and Interop.Imaging, whose bitmap made from a GDI bitmap is none here (no image
        /// is shown).
        /// </summary>
        private static void DefineImaging(ModuleBuilder module, Type imageSource)
        {
            TypeBuilder bitmapSource = module.DefineType("System.Windows.Media.Imaging.BitmapSource", TypeAttributes.Public | TypeAttributes.Abstract, imageSource);
            bitmapSource.DefineDefaultConstructor(MethodAttributes.Family);
            Type bitmapSourceType = bitmapSource.CreateType();
            TypeBuilder bitmapImage = module.DefineType("System.Windows.Media.Imaging.BitmapImage", TypeAttributes.Public, bitmapSourceType);
            bitmapImage.DefineDefaultConstructor(MethodAttributes.Public);
            bitmapImage.CreateType();

            TypeBuilder sizeOptions = module.DefineType("System.Windows.Media.Imaging.BitmapSizeOptions", TypeAttributes.Public | TypeAttributes.Sealed);
            ConstructorBuilder sizeOptionsCtor = sizeOptions.DefineDefaultConstructor(MethodAttributes.Private);
            MethodBuilder fromSize = sizeOptions.DefineMethod("FromWidthAndHeight", MethodAttributes.Public | MethodAttributes.Static, sizeOptions, new[] { typeof(int), typeof(int) });
            ILGenerator il = fromSize.GetILGenerator();
            il.Emit(OpCodes.Newobj, sizeOptionsCtor);
            il.Emit(OpCodes.Ret);
            Type sizeOptionsType = sizeOptions.CreateType();

            TypeBuilder imaging = module.DefineType("System.Windows.Interop.Imaging", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
            MethodBuilder fromHBitmap = imaging.DefineMethod("CreateBitmapSourceFromHBitmap", MethodAttributes.Public | MethodAttributes.Static, bitmapSourceType,
                new[] { typeof(IntPtr), typeof(IntPtr), typeof(System.Windows.Int32Rect), sizeOptionsType });
            il = fromHBitmap.GetILGenerator();
            il.Emit(OpCodes.Ldnull);
            il.Emit(OpCodes.Ret);
            imaging.CreateType();
        }
    }
}
