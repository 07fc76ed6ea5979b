// The entity types of Models carry the framework's attributes, which it reads only from an assembly marked with EdmSchema.
[assembly: System.Data.Objects.DataClasses.EdmSchema]
