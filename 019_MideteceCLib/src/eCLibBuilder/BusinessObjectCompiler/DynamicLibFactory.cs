using System;
using System.Reflection.Emit;

namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    /// <summary>
    /// Holds the three generated methods of one business object: each ExtendedGeneric keeps its
    /// own factory, so a GenerateDynamicLib for another object leaves its delegates alone.
    /// </summary>
    public class DynamicLibFactory
    {
        public delegate object DynamicMethodGetDatenDelegate(ExtendedGeneric target, string[] args);
        public delegate object DynamicMethodGetMetaDatenDelegate(ExtendedGeneric target);
        public delegate object DynamicMethodUpdateDelegate(ExtendedGeneric target);

        private DynamicMethodGetMetaDatenDelegate getMetaDatenDelegate_;
        private DynamicMethodGetDatenDelegate getDatenDelegate_;
        private DynamicMethodUpdateDelegate updateDelegate_;

        /// <summary>
        /// If no delegate has been generated yet, the call does nothing and the returned value is
        /// dropped.
        /// </summary>
        public static void GetDaten(ExtendedGeneric extendedGeneric, string[] param)
        {
            if (extendedGeneric.DynamicLibFactory_.getDatenDelegate_ != null) extendedGeneric.DynamicLibFactory_.getDatenDelegate_.Invoke(extendedGeneric, param);
        }

        public static void GetMetaDaten(ExtendedGeneric extendedGeneric)
        {

            if (extendedGeneric.DynamicLibFactory_.getMetaDatenDelegate_ != null) extendedGeneric.DynamicLibFactory_.getMetaDatenDelegate_.Invoke(extendedGeneric);
        }

        public static void Update(ExtendedGeneric extendedGeneric)
        {

            if (extendedGeneric.DynamicLibFactory_.updateDelegate_ != null) extendedGeneric.DynamicLibFactory_.updateDelegate_.Invoke(extendedGeneric);
        }
        /// <summary>
        /// Generierung der gesamte Sammlung der drei Methoden.
        /// </summary>
        public static void GenerateDynamicLib(ref ExtendedGeneric extendedGeneric, Statement statement)
        {
            // Order of generation is metadata, then data, then update; each step overwrites its
            // own delegate in this object's factory.
            GenerateDynamicGetMetaDaten(ref extendedGeneric, statement);
            GenerateDynamicGetDaten(ref extendedGeneric, statement);
            GenerateDynamicUpdate(ref extendedGeneric, statement);
        }

        /// <summary>
        /// generiert die eigentliche Methode mit der Übergabe an ILGenerator, wo die Generierung stattfindet.
        /// </summary>
        /// <param name="extendedGeneric"></param>
        /// <param name="statement"></param>
        private static void GenerateDynamicGetMetaDaten(ref ExtendedGeneric extendedGeneric, Statement statement)
        {
            Type[] paramTypes = new Type[1];

            paramTypes[0] = typeof(ExtendedGeneric);
            
            // Owner type ExtendedGeneric lets the dynamic method reach its non-public members,
            // such as set_DsMeta.
            DynamicMethod dynamicGetMetaDatenMethod = new DynamicMethod(extendedGeneric.GenericGetMetaDaten, typeof(Object), paramTypes, typeof(ExtendedGeneric));
          
            ILGenerator ilGenerator = dynamicGetMetaDatenMethod.GetILGenerator();

            // The constructor writes the IL into ilGenerator; the instance is not used afterwards.
            CodeGenerator codeGenerator = new CodeGenerator(extendedGeneric, statement, ilGenerator, CodeGeneratorEnum.GetMetaDaten);
            
            // CreateDelegate finalizes the method, so no IL may be emitted after this.
            extendedGeneric.DynamicLibFactory_.getMetaDatenDelegate_ = (DynamicMethodGetMetaDatenDelegate)dynamicGetMetaDatenMethod.CreateDelegate(typeof(DynamicMethodGetMetaDatenDelegate));

        }

        /// <summary>
        /// generiert die eigentliche Methode mit der Übergabe an ILGenerator, wo die Generierung stattfindet.
        /// </summary>
        /// <param name="extendedGeneric"></param>
        /// <param name="statement"></param>
        private static void GenerateDynamicGetDaten(ref ExtendedGeneric extendedGeneric, Statement statement)
        {
            Type[] paramTypes = new Type[2];

           
            paramTypes[0] = typeof(ExtendedGeneric);
            // The string[] becomes argument 1, which the generated code loads with Ldarg_1.
            paramTypes[1] = typeof(string[]);

            DynamicMethod dynamicGetDatenMethod = new DynamicMethod(extendedGeneric.GenericGetDaten, typeof(Object), paramTypes, typeof(ExtendedGeneric));

            ILGenerator ilGenerator = dynamicGetDatenMethod.GetILGenerator();

            CodeGenerator codeGenerator = new CodeGenerator(extendedGeneric, statement, ilGenerator, CodeGeneratorEnum.GetDaten);

            extendedGeneric.DynamicLibFactory_.getDatenDelegate_ = (DynamicMethodGetDatenDelegate)dynamicGetDatenMethod.CreateDelegate(typeof(DynamicMethodGetDatenDelegate));

        
        }

        /// <summary>
        /// generiert die eigentliche Methode mit der Übergabe an ILGenerator, wo die Generierung stattfindet.
        /// </summary>
        /// <param name="extendedGeneric"></param>
        /// <param name="statement"></param>
        private static void GenerateDynamicUpdate(ref ExtendedGeneric extendedGeneric, Statement statement)
        {
            Type[] paramTypes = new Type[1];

            paramTypes[0] = typeof(ExtendedGeneric);

            DynamicMethod dynamicUpdateMethod = new DynamicMethod(extendedGeneric.GenericUpdate, typeof(Object), paramTypes, typeof(ExtendedGeneric));

            ILGenerator ilGenerator = dynamicUpdateMethod.GetILGenerator();

            CodeGenerator codeGenerator = new CodeGenerator(extendedGeneric, statement, ilGenerator, CodeGeneratorEnum.UpdateDaten);

            extendedGeneric.DynamicLibFactory_.updateDelegate_ = (DynamicMethodUpdateDelegate)dynamicUpdateMethod.CreateDelegate(typeof(DynamicMethodUpdateDelegate));

        }
    }
}
